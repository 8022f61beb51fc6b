using UnityEngine;

/// <summary>
/// On "BoardManager" in Match-3: the board's cells are its children, row by row, columns to a row.
/// </summary>
public class Board : MonoBehaviour {

	public int columns = 8;
	// Sprite names of the gem kinds; at least three, so every cell has a kind that makes no line.
	public string[] gems;
	public int[] cells;

	void Start() {
		StartBoard();
	}

	/// <summary>
	/// Deals a new round: each cell gets a random gem that does not make a line of three.
	/// </summary>
	public void StartBoard() {
		cells = new int[transform.childCount];
		for (int i = 0; i < cells.Length; i++) {
			do {
				cells[i] = Random.Range(0, gems.Length);
			} while ((i % columns >= 2 && cells[i - 1] == cells[i] && cells[i - 2] == cells[i])
				|| (i >= 2 * columns && cells[i - columns] == cells[i] && cells[i - 2 * columns] == cells[i]));
			GameSpritesManager.ChangeObjectSprite(gems[cells[i]], transform.GetChild(i).gameObject);
		}
	}
}

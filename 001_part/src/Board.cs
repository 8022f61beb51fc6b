using UnityEngine;

/// <summary>
/// On "BoardManager" in Match-3, beside the Game1_Manager that ends a round: the board's cells are its
/// children, row by row, columns to a row, each with a BoxCollider that touches hit.
/// </summary>
public class Board : MonoBehaviour {

	public int columns = 8;
	// Sprite names of the gem kinds; at least three, so every cell has a kind that makes no line.
	public string[] gems;
	public int[] cells;
	// Seconds of game time a round lasts.
	public float roundTime;

	private int points;
	private float timeLeft;
	private int picked = -1;

	void Start() {
		StartBoard();
	}

	/// <summary>
	/// Deals a new round: each cell gets a random gem that does not make a line of three.
	/// </summary>
	public void StartBoard() {
		points = 0;
		timeLeft = roundTime;
		cells = new int[transform.childCount];
		for (int i = 0; i < cells.Length; i++) {
			do {
				cells[i] = Random.Range(0, gems.Length);
			} while ((i % columns >= 2 && cells[i - 1] == cells[i] && cells[i - 2] == cells[i])
				|| (i >= 2 * columns && cells[i - columns] == cells[i] && cells[i - 2 * columns] == cells[i]));
			GameSpritesManager.ChangeObjectSprite(gems[cells[i]], transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Counts the round down while it runs (not while its end pop-up is open); a press on a cell and a
	/// release on its neighbour swap the two.
	/// </summary>
	void Update() {
		if (timeLeft <= 0) {
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			// One point per gem cleared, cascades included; the round pays one coin per ten points.
			GetComponent<Game1_Manager>().EndGame(points, 0, points / 10);
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			picked = CellAtMouse();
		}
		int cell = Input.GetMouseButtonUp(0) ? CellAtMouse() : -1;
		if (picked >= 0 && cell >= 0 && (Mathf.Abs(cell - picked) == columns || (Mathf.Abs(cell - picked) == 1 && cell / columns == picked / columns))) {
			Swap(picked, cell);
		}
	}

	private int CellAtMouse() {
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100)) {
			for (int i = 0; i < cells.Length; i++) {
				if (transform.GetChild(i) == hit.transform) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Swaps two gems; a swap that makes no line is undone, else the lines clear until none is left.
	/// </summary>
	private void Swap(int a, int b) {
		int gem = cells[a];
		cells[a] = cells[b];
		cells[b] = gem;
		if (!ClearLines()) {
			cells[b] = cells[a];
			cells[a] = gem;
			return;
		}
		while (ClearLines()) {
		}
		for (int i = 0; i < cells.Length; i++) {
			GameSpritesManager.ChangeObjectSprite(gems[cells[i]], transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Clears every line of three or more: the gems above each cleared one fall a row and a new random
	/// gem fills the top. False when there was no line.
	/// </summary>
	private bool ClearLines() {
		bool[] line = new bool[cells.Length];
		bool found = false;
		for (int i = 0; i < cells.Length; i++) {
			if (i % columns >= 2 && cells[i - 1] == cells[i] && cells[i - 2] == cells[i]) {
				line[i] = line[i - 1] = line[i - 2] = found = true;
			}
			if (i >= 2 * columns && cells[i - columns] == cells[i] && cells[i - 2 * columns] == cells[i]) {
				line[i] = line[i - columns] = line[i - 2 * columns] = found = true;
			}
		}
		// From the top down, so the rows above a cleared cell hold no cleared gem any more.
		for (int i = 0; i < cells.Length; i++) {
			if (line[i]) {
				points++;
				for (int j = i; j >= columns; j -= columns) {
					cells[j] = cells[j - columns];
				}
				cells[i % columns] = Random.Range(0, gems.Length);
			}
		}
		return found;
	}
}

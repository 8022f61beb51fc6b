/*
 * Adjusts saved entity data. SetDefaultLevelSize recomputes the pet's Size stat from its Level.
 * RemoveIColoredPatternFromColoreableObjects walks the Items tree and strips IColoredPattern from
 * every entity that also has IPattern.
 */
using UnityEngine;
using Talvovik.EntitySystem;

public class FixesBetweenVersionsManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public static void SetDefaultLevelSize(){
		IEntity levelEntity =  EntitySystem.FindEntity("Stats/Attributes/Level");
		int level = levelEntity.Get<Talvovik.Mechanics.IStat>().Value;
		IEntity sizeEntity = EntitySystem.FindEntity("Stats/Attributes/Size");
		IEntity growingEntity = EntitySystem.FindEntity("Stats/Attributes/IsGrowing");
		// Level is capped at 20 before the formula, so size ranges from 60 at level 0 to 110.
		// Level 30 also gives (0.6 + 0.025 × 20) × 100 = 110.
		if(level > 20){
			level = 20;
		}
	   // Size is rewritten only while IsGrowing is 1 or the stored size is below 55.
	   if( growingEntity.Get<Talvovik.Mechanics.IStat>().Value ==  1
	   ||sizeEntity.Get<Talvovik.Mechanics.IStat>().Value < 55 ){
			sizeEntity.Get<Talvovik.Mechanics.IStat>().Value = (int)((0.6f + 0.025f*level)*100);
		}
	}

	public static void RemoveIColoredPatternFromColoreableObjects(){
		RemoveIColoredPatternFromColoreableObjects(EntitySystem.FindEntity("Items"));
	}
	
	private static void RemoveIColoredPatternFromColoreableObjects(IEntity entity) {		
		// Descent stops at any entity with IPattern; only entities without it are searched deeper.
		foreach(IEntity child in entity.Childs){			
			if(child.Get<IPattern>() != null)
			{
				if(child.Get<IColoredPattern>() != null)
				{
					child.Remove(typeof(IColoredPattern));	
				}
			}
			else if(child.childCount > 0)
			{
				RemoveIColoredPatternFromColoreableObjects(child);
			}
		}		
	}

}

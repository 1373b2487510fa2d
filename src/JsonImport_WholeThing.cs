/*
 * Holds an empty serializable root type and LevelAndValue, a counter that walks a RewardGroup's
 * items in order. A level advances when the accumulated value reaches the current item's
 * valueNeeded.
 */
using System;
using UnityEngine;


	//--------------------------------------------------------------------
[Serializable]
public class JsonImport_WholeThing
{
	public JsonImport_WholeThing() 
	{
	}	
}
	

	[Serializable]
	public class LevelAndValue
	{
		[SerializeField]
		public int level;
	[SerializeField]
		public int value;
		
		public LevelAndValue() {}
		
		public LevelAndValue Clone()
		{
			LevelAndValue newOne = new LevelAndValue();
			
			newOne.level = level;
			newOne.value = value;
			
			return newOne;
		}
		
		//-------------------------------------------------------------
		public void Reset()
		{
			level	= 0;
			value	= 0;
		}
		
		//-------------------------------------------------------------
		public static LevelAndValue Zero()
		{
			LevelAndValue lv	= new LevelAndValue();			
			lv.Reset();			
			return lv;
		}		
		
		//-------------------------------------------------------------
		public int GetLevel_TestingForComplete( RewardGroup rg)
		{
			// A completed counter has level equal to the item count, so the last valid index is
			// reported instead.
			if ( IsComplete(rg))
				return rg.GetNumItems() -1;
			
			return level;
		}
		
		//-------------------------------------------------------------
		public bool IsComplete( RewardGroup rg)
		{
			if ( level >= rg.GetNumItems())
				return true;
			
			return false;
		}
		
		//-------------------------------------------------------------
		public bool AddValueWithRewardGroup( int amt, RewardGroup rg, bool resetValuePerLevel = false)
		{
			int oldLevel = level;
			
			// Once complete, added value is ignored and the call reports no level change.
			if ( IsComplete(rg))
				return false;

			value += amt;
			
			return TestValueWithRewardGroup( oldLevel, rg, resetValuePerLevel);
		}
		
		//-------------------------------------------------------------
		public bool TestValueWithRewardGroup( int oldLevel, RewardGroup rg, bool resetValuePerLevel = false)
		{
			// At most one level is gained per call. Example: thresholds 10 then 20, value 0, add
			// 35: the level becomes 1, and the value stays 35, or becomes 25 with
			// resetValuePerLevel.
			RewardItem ri = rg.items[level];
			if ( value >= ri.valueNeeded)
			{
				if ( resetValuePerLevel)
					value -= ri.valueNeeded;

				level++;
				
				// Past the final item, the level is clamped to the item count and the value is
				// pinned to that last threshold.
				if ( level >= rg.GetNumItems())
				{
					level = rg.GetNumItems();
					value = ri.valueNeeded;
				}
			}
			
			return !( oldLevel == level);
		}

		
		//-----------------------------------------------------------
		public override string ToString()
		{
			return level.ToString() + " : " + value.ToString();
		}
	}

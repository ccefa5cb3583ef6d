/*
 * Builds the list of eight in-game tutorials lazily on the first read of Datas and hands back that
 * same list on every later read, so a change one caller makes to it is seen by all later callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameTutorialDatas
{
	private static List<IngameTutorial> _datas = null;
	
	public static List<IngameTutorial> Datas
	{
		get
		{
			if(_datas == null)
			{
				_datas = new List<IngameTutorial>();
				// Every entry passes the same two flags, true then false; only the tutorial id
				// differs.
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.selectControl_and_killZombies, true, false));
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.beastmode, true, false));
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.beastmode2, true, false));
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.useWeapon, true, false));
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.jumper, true, false));
				_datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.fatZombie, true, false));
                _datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.combo, true, false));
                _datas.Add(new IngameTutorial(IngameTutorial.eTutorialId.turretMode, true, false));
            }
			return _datas;
		}
	}
}

/*
 * Tests whether a unit ID falls in the bullet range, 3000 inclusive to 4000 exclusive.
 */
namespace BattleDefine {
	public static class UnitId_Extension {
		/// <summary> バレットのネットワーク固有ＩＤ であるか。</summary>
		public static bool IsBulletUnitId( this ushort uqId ) {
			return BattleDefine.Define.UNIT_ID_START_BULLET <= uqId && uqId < BattleDefine.Define.UNIT_ID_END_BULLET;
		}
	}
}

using System.Collections.Generic;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class AccessoryTests
	{
		[Fact]
		public void TheListIsSortedAndFilteredByTheSettingsAccessoryProxyKeeps()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("accessory_mast_VOs", """
				[{"accessory_id":"s001","accessory_type":"skl","accessory_skill_type":0,"rarity":10},
				{"accessory_id":"s002","accessory_type":"skl","accessory_skill_type":0,"rarity":30}]
				""", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
			SVO.m_CallAccessoryProxyList = false;
			AccessoryProxy.List();
			ServerAnswer.Send(AccessoryProxy.m_List, """
				{"accessory":[{"accessory_uqid":1,"accessory_id":"s001","level":5},
				{"accessory_uqid":2,"accessory_id":"s002","level":1},{"accessory_uqid":3,"accessory_id":"s001","level":3}]}
				""");

			// The player's choice (level, ascending, ★3 hidden) is saved and read back on the next visit, over the list's settings
			// as they were changed since.
			AccessoryEnvironmentVO env = SVO.m_AccessoryEnvironmentVO_List;
			env.SetSortOrderMode(AccessoryEnvironmentVO.SORT_ORDER_MODE_ASCENDING);
			env.m_FilterKind[0][AccessoryEnvironmentVO.FILTER_KIND_SR] = false;
			AccessoryProxy.SaveAccessorySortInfo(0, AccessoryEnvironmentVO.TAB_MODE_SKILL);
			env.SetSortOrderMode(AccessoryEnvironmentVO.SORT_ORDER_MODE_DESCENDING);
			env.m_FilterKind[0][AccessoryEnvironmentVO.FILTER_KIND_SR] = true;
			AccessoryProxy.LoadAccessorySortInfo(0, AccessoryEnvironmentVO.TAB_MODE_SKILL);

			List<AccessoryData> list = SVO.accessory_list.accessory.ConvertAll(vo => { AccessoryData d = new AccessoryData(); d.Setup(vo); return d; });
			AccessorySortMethods.Sort(list, env.m_SortKind[0], env.m_SortOrderMode[0]);
			list.RemoveAll(d => AccessorySortMethods.IsFilterTarget(d, env.m_FilterKind[0], false));
			Assert.Equal(new long[] { 3, 1 }, list.ConvertAll(d => d.AccessoryVo.accessory_uqid));
		}
	}
}

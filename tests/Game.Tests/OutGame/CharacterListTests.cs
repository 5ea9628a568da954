using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterListTests
	{
		[Fact]
		public void TheSortAndFiltersChosenAreKeptForTheNextVisitWithTheMastersTypes()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("chara_sort_mast_VOs", """
				[{"chara_sort_id":"1","description":"attack"},{"chara_sort_id":"2","description":"defense"}]
				""", chara_sort_mast_Proxy.mfLoadAsync, chara_sort_mast_Proxy.mfIsLoadFinish);
			CharaProxy.LoadCharaSortVO(SortableCharaListType.CHARAINFO);
			Assert.Equal(new[] { "attack", "defense" }, SVO.m_CharaSortVO.m_CharaFilterType);

			SVO.m_CharaSortVO.m_SortKind = CharaSortVO.SORT_KIND_RARITY_INDEX;
			SVO.m_CharaSortVO.m_SortOrderMode = CharaSortVO.SORT_ORDER_ASCENDING_INDEX;
			SVO.m_CharaSortVO.m_RarityFilter[1] = true;
			SVO.m_CharaSortVO.m_TypeFilter[1] = true;
			CharaProxy.SaveCharaSortVO(SortableCharaListType.CHARAINFO);
			SVO.m_CharaSortVO = new CharaSortVO();
			CharaProxy.LoadCharaSortVO(SortableCharaListType.CHARAINFO);

			Assert.Equal(CharaSortVO.SORT_KIND_RARITY_INDEX, SVO.m_CharaSortVO.m_SortKind);
			Assert.Equal(CharaSortVO.SORT_ORDER_ASCENDING_INDEX, SVO.m_CharaSortVO.m_SortOrderMode);
			Assert.Equal(new[] { false, true }, SVO.m_CharaSortVO.m_RarityFilter);
			Assert.Equal(new[] { false, true }, SVO.m_CharaSortVO.m_TypeFilter);
		}
	}
}

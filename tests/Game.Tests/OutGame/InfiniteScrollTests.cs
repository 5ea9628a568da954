using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Unity frame loop")]
public class InfiniteScrollTests
{
	class TestScroll : InfiniteScroll
	{
		public void SetUp(RectTransform itemBase, int count)
		{
			m_ItemBase = itemBase;
			m_instantateItemCount = count;
		}
	}

	class Setup : IInfiniteScrollSetup
	{
		public InfiniteScroll Scroll;
		public List<KeyValuePair<int, GameObject>> Updates = new List<KeyValuePair<int, GameObject>>();
		public void OnPostSetupItems() { Scroll.onUpdateItem.AddListener(OnUpdateItem); }
		public void OnUpdateItem(int itemCount, GameObject obj) { Updates.Add(new KeyValuePair<int, GameObject>(itemCount, obj)); }
	}

	static (TestScroll, Setup, RectTransform) Make()
	{
		var content = new GameObject("Content", typeof(RectTransform));
		var scroll = content.AddComponent<TestScroll>();
		var itemBase = new GameObject("Item", typeof(RectTransform)).GetComponent<RectTransform>();
		itemBase.sizeDelta = new Vector2(100, 50);
		scroll.SetUp(itemBase, 3);
		var setup = new Setup { Scroll = scroll };
		scroll.InitForLimited(setup, null, 10);
		return (scroll, setup, content.GetComponent<RectTransform>());
	}

	[Fact]
	public void Init_lays_out_the_pool_and_sizes_the_content_for_every_item()
	{
		var (scroll, setup, content) = Make();

		Assert.Equal(new[] { 0, 1, 2 }, setup.Updates.ConvertAll(u => u.Key));
		Assert.Equal(-100f, scroll.m_ItemList[2].anchoredPosition.y);
		Assert.Equal(500f, content.sizeDelta.y);
	}

	[Fact]
	public void Scrolling_moves_passed_items_to_the_far_end_with_the_next_indices_and_back()
	{
		var (scroll, setup, content) = Make();
		GameObject first = scroll.m_ItemList[0].gameObject;
		setup.Updates.Clear();

		content.anchoredPosition = new Vector2(0, 120);	// 2.4 items down
		Engine.RunFrame();

		Assert.Equal(new[] { 3, 4 }, setup.Updates.ConvertAll(u => u.Key));
		Assert.Same(first, setup.Updates[0].Value);
		Assert.Equal(-150f, first.GetComponent<RectTransform>().anchoredPosition.y);

		setup.Updates.Clear();
		content.anchoredPosition = Vector2.zero;
		Engine.RunFrame();

		Assert.Equal(new[] { 1, 0 }, setup.Updates.ConvertAll(u => u.Key));
		Assert.Same(first, scroll.m_ItemList[0].gameObject);
	}
}

using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class RequestTests
	{
		[Fact]
		public void TheRequestListAnswerGivesTheRequestScreenItsSlotsInOrderAndItsRequestsWithTheirNames()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("request_type_mast_VOs", """[{"request_type_id":"rt01","request_type_name":"Forest"}]""",
				request_type_mast_Proxy.mfLoadAsync, request_type_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("request_mast_VOs", """[{"request_type_id":"rt01","request_id":"r2","request_name":"Herbs"}]""",
				request_mast_Proxy.mfLoadAsync, request_mast_Proxy.mfIsLoadFinish);
			SVO.request_slots.Clear();

			RequestProxy.List();
			ServerAnswer.Send(RequestProxy.m_List, """
				{"slots":[{"slot_no":1,"status":"empty"},
				{"slot_no":2,"status":"completed","request_no":7,"request_type_id":"rt01","request_id":"r1","chara":{"chara_id":"c001"},"to_time":1700000000}],
				"ready_list":[{"request_type_id":"rt01","request_id":"r1","flag":"cleared"},{"request_type_id":"rt01","request_id":"r2","flag":"new"}]}
				""");

			// the completed slot comes first; the screen collects it by request_no
			Assert.Equal(new[] { 2, 1 }, SVO.request_slots.ConvertAll(s => s.slot_no));
			RequestSlotVO completed = SVO.request_slots[0];
			Assert.Equal((7L, "c001", 1700000000L), (completed.request_no, completed.chara_id, completed.to_time));
			// one type holding both requests, named from the masters as the screen's titles read them
			RequestTypeVO type = Assert.Single(SVO.request_types);
			Assert.Equal("Forest", type.m_request_type_mast_VO.request_type_name);
			Assert.Equal("Herbs", type.GetRequestQuest("r2").m_request_mast_VO.request_name);
			Assert.Equal("new", type.GetRequestQuest("r2").flag);
		}
	}
}

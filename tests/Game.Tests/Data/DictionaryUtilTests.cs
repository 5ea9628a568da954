using System.Collections.Generic;
using Xunit;

public class DictionaryUtilTests
{
	[Fact]
	public void NumbersArriveAsLongDoubleOrString()
	{
		var response = new Dictionary<string, object>
		{
			{ "long", 12L }, { "double", 7.9 }, { "string", "34" }, { "float_string", "2.5" }, { "null", null },
		};
		Assert.Equal(12, DictionaryUtil.GetInt(response, "long"));
		Assert.Equal(7, DictionaryUtil.GetInt(response, "double"));
		Assert.Equal(34L, DictionaryUtil.GetLong(response, "string"));
		Assert.Equal(2.5f, DictionaryUtil.GetFloat(response, "float_string"));
		Assert.Equal(0, DictionaryUtil.GetInt(response, "null"));
		Assert.Equal(0, DictionaryUtil.GetInt(response, "missing"));
		Assert.Equal("12", DictionaryUtil.GetString(response, "long"));
		Assert.Equal(string.Empty, DictionaryUtil.GetString(response, "missing"));
	}

	[Fact]
	public void ListsAndBoolsAreReadAndAMissingListIsNull()
	{
		var response = new Dictionary<string, object>
		{
			{ "party", new List<object> { new Dictionary<string, object> { { "party_no", 1L } } } },
			{ "exp_table", new List<object> { 100L, 250.0, "400" } },
			{ "flag", 1L }, { "flag_text", "true" },
		};
		List<Dictionary<string, object>> party = response.GetListDictionary("party");
		Assert.Equal(1, party[0].GetInt("party_no"));
		Assert.Equal(new List<long> { 100, 250, 400 }, DictionaryUtil.GetListLong(response, "exp_table"));
		Assert.Null(DictionaryUtil.GetListDictionary(response, "missing"));
		Assert.True(DictionaryUtil.GetBool(response, "flag"));
		Assert.True(DictionaryUtil.GetBool(response, "flag_text"));
		Assert.False(DictionaryUtil.GetBool(response, "missing"));
	}
}

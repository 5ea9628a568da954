// Stand-in for Spine.Skin (Spine runtime): a named skin of a skeleton; attachments are not kept.
namespace Spine
{
	public class Skin
	{
		internal readonly string Name;

		internal Skin(string name)
		{
			Name = name;
		}
	}
}

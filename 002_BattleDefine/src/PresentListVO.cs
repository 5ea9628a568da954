/*
 * Pairs a total_count with a list of PresentVO, starting at zero and empty.
 */
using System.Collections.Generic;

public class PresentListVO
{
	public PresentListVO()
	{
		this.total_count = 0;
		this.presents = new List<PresentVO>();
	}

	public int total_count { get; set; }

	public List<PresentVO> presents { get; set; }
}

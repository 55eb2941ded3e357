/// <summary>
/// Holds one ranking row: id, display name, points as text, rank, and flags for coloring, FB, and a
/// blank line after it. ToString writes these fields out, adding a marker when emptyLineAfter is
/// set.
/// </summary>
public struct RankingItem
{
	public string id;
	public string name;
	public string points;
	public int rank;

	public bool isColored;
	public bool isFB;
	public bool emptyLineAfter;

	public RankingItem(string id, string name, string points, int rank, bool emptyLineAfter, bool isColored, bool isFB)
	{
		this.id = id;
		this.name = name;
		this.points = points;
		this.rank = rank;
		this.emptyLineAfter = emptyLineAfter;
		this.isColored = isColored;
		this.isFB = isFB;
	}

	public override string ToString()
	{
		return "RankItem (" + id + ") <" + points + "> [" + rank + "] " + name + (emptyLineAfter ? " |n|" : string.Empty);
	}
}

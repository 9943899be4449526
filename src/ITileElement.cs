/// <summary>
/// A level element placed on the tile grid; x and y are its cells (a column is 0.85 world units).
/// </summary>
public interface ITileElement
{
    int x { get; set; }
    int y { get; set; }
}

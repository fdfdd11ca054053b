/// <summary>
/// A cell showing a part, a part fragment or a material.
/// </summary>
public class PartItemCell : ItemCell
{
}

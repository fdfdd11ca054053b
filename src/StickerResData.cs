/// <summary>
/// A sticker for a body model: the model part it goes on and its texture's resource path.
/// </summary>
public class StickerResData
{
    public string target;
    public string texture;
}

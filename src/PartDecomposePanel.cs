/// <summary>
/// Declares a panel view that adds no members to UIPanelView.
/// </summary>
public class PartDecomposePanel : UIPanelView 
{
    

    
}

/// <summary>
/// Holds TutorialController's place until TutorialController.cs joins the build (issue 17, the
/// tutorial): no tutorial runs, so there is no instance. Delete this file then.
/// </summary>
public class TutorialController
{
	public static TutorialController Instance
	{
		get { return null; }
	}

	public void ReleaseTooEarly()
	{
	}
}

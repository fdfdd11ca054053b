// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity). The files built so far only
// import the namespace and call none of it, so it holds one placeholder type.
namespace Facebook.Unity
{
	/// <summary>Makes the namespace exist; the SDK's members are added here when a caller needs them.</summary>
	public static class Placeholder
	{
	}
}

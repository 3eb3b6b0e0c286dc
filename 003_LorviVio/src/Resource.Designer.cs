#pragma warning disable 1591

namespace LorviVio
{
	public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
	{

	}
}
#pragma warning restore 1591

using Android.Runtime;

namespace myEMSInfo
{
	public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
	{
	}
}

// Stand-in for the App42 back-end SDK's result callback (headless stand-in).
using System;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);

		void OnException(Exception exception);
	}
}

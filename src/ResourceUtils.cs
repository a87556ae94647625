/*
 * Resource keys passed to ConnectAndroid.GetStringByName to fetch the phone screen texts.
 */
using System;

public sealed class ResourceUtils
{
    //电话界面显示的标题
	public const String PHONE_INCOMING = "phone_calling";

	public const String PHONE_INCALL = "phone_incall";

    public const String PHONE_CALLER_NAME = "phone_caller_name";


    
}

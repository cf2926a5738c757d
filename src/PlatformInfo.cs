/*
 * Maps Unity's runtime platform to three values; anything other than Android or iPhone, the editor
 * included, reports PC.
 */
using UnityEngine;

public class PlatformInfo
{
	public enum Platform
	{
		IOS,
		Android,
		PC
	}
	
	public static Platform ActivePlatform
	{
		get
		{
			if( Application.platform == RuntimePlatform.Android)
			{
				return Platform.Android;
			}
			else if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				return Platform.IOS;
			}
			else
			{
				return Platform.PC;
			}
		}
	}
}

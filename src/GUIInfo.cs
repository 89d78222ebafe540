/*
 * Reads the GPU's extension string through a native SDK call, saves it in PlayerPrefs, and maps it
 * to a compressed texture format by case-insensitive substring match.
 */
using UnityEngine;

public class GUIInfo
{

	#region 各种格式的支持列表
	string[] DXT5_STRING = new string[] { "s3tc" };
	string[] PVRTC4_STRING = new string[] { "pvrtc" };
	string[] ATC8_STRING = new string[] { "ATC", "atitc" };
	string[] ETC28_STRING = new string[] { "ETC2" };
	string[] ASTC8X8_STRING = new string[] { "astc" };
	#endregion

	/// <summary>
	/// Gets the GPU info.
	/// </summary>
	/// <returns>The GPU info.</returns>
	public string GetGPUInfo()
	{
		string extensions;

		if ( !PlayerPrefs.HasKey ("GPUInfo") ) {			
            // Only the first call asks the native library; the string is stored under the GPUInfo
            // key, so later calls read the saved value, even in later sessions.
            extensions = SDKApi.U3D_GetFromLibrary<string>("A_GetExtensions");
			PlayerPrefs.SetString( "GPUInfo", extensions ); 
		}else{
			extensions = PlayerPrefs.GetString( "GPUInfo" );//<<<read from playerprefs
		}
		
		return extensions;
	}
	
	/// <summary>
	/// 检查显卡是否支持列表中格式
	/// </summary>
	/// <param name='extension'>OpenGL参数</param>
	/// <param name='candidate'>需要检查的格式数组</param>
	public bool IsSupport (string extension, string[] candidate) 
	{
		// Both sides are lowercased, so "ATC" and "atitc" both match any casing.
		extension = extension.ToLower();
		
		for (int i = 0; i < candidate.Length; i ++) {
			if (extension.Contains(candidate[i].ToLower())) return true;
		}
		return false;
	}

	public enum Support{
		RGB16,//default
		ETC2,
		DXT,
		ASTC,
		ATC,
		PVRTC,
	}

	public Support getSupportType(){

		string gpu=GetGPUInfo ();
		// Formats are tried in a fixed order and the first match wins: a string containing both
		// "astc" and "ETC2" yields ASTC, and one with neither of the five gives RGB16.
		if(gpu == null || gpu == "")
			return Support.RGB16;
		if (IsSupport( gpu, PVRTC4_STRING ))
			return Support.PVRTC;
		if (IsSupport( gpu, ATC8_STRING ))
			return Support.ATC;
		if (IsSupport( gpu, DXT5_STRING ))
			return Support.DXT;
		if (IsSupport( gpu, ASTC8X8_STRING ))
			return Support.ASTC;
		if (IsSupport(gpu,ETC28_STRING))
			return Support.ETC2;

		return Support.RGB16;
	}
}

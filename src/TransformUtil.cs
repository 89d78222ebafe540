/*
 * Changes only the named components of a local position, scale or rotation and copies the rest
 * from the current values; the whole Vector3 must be reassigned because it is a value type.
 */
using UnityEngine;

public class TransformUtil
{
    public static void SetX(Transform transform, float x)
    {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }
    public static void SetY(Transform transform, float y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }
    public static void SetZ(Transform transform, float z)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }
    public static void SetXY(Transform transform, float x,float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
    /// <summary>
    /// Sets all three axes, z included, to the same factor.
    /// </summary>
    public static void SetScale(Transform transform, float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
	public static void SetScaleX(Transform transform, float x)
	{
		transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
	}

	
	/// <summary>
	/// The untouched axes are read back in Unity's normalised form, so an angle set earlier as -90
	/// may come back as 270.
	/// </summary>
	public static void SetEulerAnglesY(Transform transform,float y)
	{
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,y,transform.localEulerAngles.z);
	}

	public static void SetEulerAnglesZ(Transform transform,float z)
	{
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,z);
	}

}

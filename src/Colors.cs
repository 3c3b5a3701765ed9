/*
 * Builds colors from 0–255 channel values by dividing each by 255. For example, RGB(255,128,0)
 * gives about (1, 0.5, 0, 1).
 */
using UnityEngine;

public class Colors : MonoBehaviour 
{
	public static Color RGBA(float r,float g,float b,float a)
    {
        return new Color(r/255,g/255,b/255,a/255);
    }

    public static Color RGB(float r,float g,float b)
    {
        return new Color(r/255,g/255,b/255,1);
    }

    public static Color Alpha(Color color,float a)
	{
		return new Color(color.r,color.g,color.b,a/255);
	}
}

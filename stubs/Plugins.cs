// Stand-ins for the plug-ins that the scripts name: EasyMobile and GameSparks.RT (named only, so empty), and
// MobileNativeShare, which logs the rectangle and the name: there is no renderer to capture a screenshot.
using UnityEngine;

namespace EasyMobile { }
namespace GameSparks.RT { }

public static class MobileNativeShare
{
    public static void ShareScreenshot(float x, float y, float width, float height, string fileName, string title, string text)
    {
        Debug.Log("ShareScreenshot " + fileName + " (" + x + ", " + y + ", " + width + ", " + height + ")");
    }

    public static void SaveScreenshot(float x, float y, float width, float height, string fileName)
    {
        Debug.Log("SaveScreenshot " + fileName + " (" + x + ", " + y + ", " + width + ", " + height + ")");
    }
}

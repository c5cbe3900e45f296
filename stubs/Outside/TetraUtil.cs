// Stand-in for TetraUtil (the Android helper that opens Instagram and the Cafe Bazaar page): hands the address
// to Application.OpenURL.
using UnityEngine;

public static class TetraUtil
{
    public static void OpenInstagram(string page)
    {
        Application.OpenURL(page.StartsWith("http") ? page : "https://instagram.com/" + page);
    }

    /// <summary>rate (open the rating page) makes no difference here.</summary>
    public static void OpenCafeBazaarPage(string packageName, bool rate)
    {
        Application.OpenURL("https://cafebazaar.ir/app/" + packageName);
    }
}

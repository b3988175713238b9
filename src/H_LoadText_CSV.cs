/*
 * Loads a text resource by name and splits it into lines. It logs and returns null when
 * Resources.Load finds no TextAsset. Both loaders share the static asset field and reset it before
 * each load.
 */
using UnityEngine;

public class H_LoadText_CSV : MonoBehaviour
{
    public GameObject prefLoot;
    public Transform TovarList;
    static string alltext;



	public static string[] LoadTextToArray (string FilenameCSV, bool replaceANDAND = false)
	{
		string[] cls = null;

		asset = null;
		alltext = null;
		
		// Separator order matters: "\r\n" is tried first, so "\r\n" endings give one entry
		// per line.
		var newlines = new string[] { "\r\n", "\n\r", "\n", "\r"};
		//(!загрузка! ФАЙЛОВ .csv из ресурсов)
		asset = Resources.Load(FilenameCSV) as TextAsset;
		
		if (asset == null)
		{
			Debug.Log("no such file: " + FilenameCSV + ".csv");
		}
		else {
			cls = asset.text.Split (newlines, System.StringSplitOptions.None);
		}
        if (replaceANDAND && cls != null) {
            for (int i = 0; i < cls.Length; i++) {
                // With replaceANDAND, each '#' becomes a line break inside its entry, so one entry
                // can hold multi-line text.
                cls [i] = cls [i].Replace ('#', '\n');
            }
        }
		return cls;
	}

    public static string[] LoadColumnToArray(string FilenameCSV)
    {
        string[] cls=null;

        asset = null;
        alltext = null;

        //(!загрузка! ФАЙЛОВ .csv из ресурсов)
        asset = Resources.Load(FilenameCSV) as TextAsset;

        if (asset == null)
        {
            Debug.Log("no such file: " + FilenameCSV + ".txt");
        }
        else
        {
            // Splitting on '\n' alone leaves '\r' at the end of CRLF lines, which the loop trims.
            // An empty text gives one empty entry.
            cls = asset.text.Split(new char[] {'\n'});
        }
        if (cls == null)
            return cls;
        for (int i = 0; i < cls.Length; i++)
        {
            if(cls[i].Length>0)
                cls[i] = cls[i].Trim(new char[] {'\r'});
        }
        return cls;
    }
    static TextAsset asset = null;

}

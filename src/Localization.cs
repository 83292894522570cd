/*
 * Lazily loads a CSV text asset named Localization into one dictionary per row, keyed by the
 * header cells. Strings are looked up by their KEY column and returned from the current language's
 * column. Changing the language raises onUpdateLanguage so listeners can refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Localization
{
  private static Localization _instance;  
  private List<Dictionary<string, string>> data;
  private string _language;
  
  /// <summary>
  /// Matches a comma only if an even number of quotes follows it, so commas inside quoted cells
  /// don't split the row.
  /// </summary>
  private string SPLIT_RE		   = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
	private string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
	private char[] TRIM_CHARS    = { '\"' };
	
	private Localization()
	{
	  data = Read();
	  language = "English";
	}
	
	public string Get(string key)
	{
	  if (key != null) {
      foreach(Dictionary<string, string> dict in data)
      {
        if (key == dict["KEY"])
        {
          return dict[_language];
        }
      }
      // Unknown keys come back unchanged, so a missing translation shows the key itself.
      return key;
    }
    return string.Empty;
	}
	
	private List<Dictionary<string, string>> Read()
	{
	  List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
	  TextAsset textAsset = Resources.Load("Localization") as TextAsset;
	  var lines = Regex.Split (textAsset.text, LINE_SPLIT_RE);
    
	  if (lines.Length <= 1) return list;
	
	  var header = Regex.Split(lines[0], SPLIT_RE);
	  for (var i = 1; i < lines.Length; i++) {
		
		  var values = Regex.Split(lines[i], SPLIT_RE);
		  // Blank lines and rows with an empty first cell are skipped.
		  if (values.Length == 0 ||values[0] == "") continue;
		
		  var entry = new Dictionary<string, string>();
		  for (var j = 0; j < header.Length && j < values.Length; j++ ) {
			  // Strips surrounding quotes and turns a literal backslash-n into a real line break.
			  entry[header[j]] = values[j].TrimStart(TRIM_CHARS).TrimEnd(TRIM_CHARS).Replace("\\n", "\n");
		  }
        
		  list.Add(entry);
	  }
	  return list;
	}
	
  public delegate void updateLanguage();
  public event updateLanguage onUpdateLanguage;
	
  public static Localization instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new Localization();
      }
      return _instance;
    }
  }
  
  public string language 
  { 
    get{ 
      return _language;
    } 
    set {
      _language = value;
      if (onUpdateLanguage != null)
      {
        onUpdateLanguage.Invoke();
      }
    }
  }
}

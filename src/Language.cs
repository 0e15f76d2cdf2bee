/*
 * Serializable record holding a language's name, ID and its text entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class Language
{
    public string languageString;
    public int languageID;
    public List<TextKeyValue> textKeyValueList = new List<TextKeyValue>();
}

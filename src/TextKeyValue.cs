/*
 * Serializable pair mapping one text key to its string value.
 */
using UnityEngine;

[System.Serializable]
public class TextKeyValue
{
    public string key;
    public string value;
}

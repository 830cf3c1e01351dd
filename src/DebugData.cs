/*
 * Draws an IMGUI panel, in edit mode as well as play mode, for editing GameDataInfo values by
 * hand. It covers coins, keys (labelled Gems), fragments and four attribute token counts, plus
 * four attribute tiers for the character chosen in a grid. Every OnGUI pass reads each value,
 * shows it as text and writes the parsed text back, so text that does not parse leaves the value
 * unchanged. OnEnable loads the Characters file first. Instance finds the component in the scene
 * on first use and caches it.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class DebugData : MonoBehaviour
{
    /// <summary>
    /// Found on demand and cached. The lookup repeats while it is still null.
    /// </summary>
    private static DebugData _instance;

    private int id;

    public bool createDataToSave;

    public static DebugData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DebugData>();
            }

            return _instance;
        }
    }

    private void OnEnable()
    {
        Characters.LoadFile();
    }

    private void OnGUI()
    {
        var data = GameDataInfo.Instance;
        GUI.color = Color.red;

        GUI.Label(new Rect(20, 20, 100, 20), "SetDatas");

        GUI.Label(new Rect(20, 40, 40, 20), "Coins:");
        // Writes back on every GUI pass, even when nothing was typed. It then stores the same
        // value.
        data.amountOfCoins = StringParseToInt(GUI.TextField(new Rect(60, 40, 60, 20), data.amountOfCoins.ToString()), data.amountOfCoins);
        GUI.Label(new Rect(150, 40, 150, 20), "Gems:");
        data.amountOfKeys = StringParseToInt(GUI.TextField(new Rect(200, 40, 60, 20), data.amountOfKeys.ToString()), data.amountOfKeys);

        GUI.Label(new Rect(20, 60, 150, 20), "characterTokensAmount:");
        data.amountOfFragments = StringParseToInt(GUI.TextField(new Rect(200, 60, 60, 20), data.amountOfFragments.ToString()), data.amountOfFragments);

        GUI.Label(new Rect(20, 80, 100, 20), "AttributeTokenAmount");

        TokenField(data, "CM", AttributeType.CM, 50, 100);
        TokenField(data, "DC", AttributeType.DC, 200, 100);
        TokenField(data, "DM", AttributeType.DM, 50, 125);
        TokenField(data, "FP", AttributeType.FP, 200, 125);

        GUI.Label(new Rect(20, 140, 200, 20), "CharacterAttributeTier");

        // The grid shows the CharacterType names four to a row. The chosen index stays in id
        // between passes, so the selection persists.
        id = GUI.SelectionGrid(new Rect(20, 160, 400, 80), id, Enum.GetNames(typeof(Characters.CharacterType)), 4);

        // Grid index 9 ends the panel before the tier fields are drawn.
        if (id == 9)
            return;

        // The index is cast straight to the enum. It matches the name shown at that index when the
        // enum values run 0, 1, 2 and so on.
        var character = (Characters.CharacterType)id;

        TierField(data, character, "CM", AttributeType.CM, 50, 250);
        TierField(data, character, "DC", AttributeType.DC, 200, 250);
        TierField(data, character, "DM", AttributeType.DM, 50, 275);
        TierField(data, character, "FP", AttributeType.FP, 200, 275);
    }

    private void TokenField(GameDataInfo data, string caption, AttributeType type, float x, float y)
    {
        GUI.Label(new Rect(x, y, 50, 20), caption);
        // Reads the stored count and writes back either the edited number or this same count.
        int current = data.GetAttributeTokenAmount(type);
        data.SetAttributeTokenAmount(type, StringParseToInt(GUI.TextField(new Rect(x + 50, y, 50, 20), current.ToString()), current));
    }

    private void TierField(GameDataInfo data, Characters.CharacterType character, string caption, AttributeType type, float x, float y)
    {
        GUI.Label(new Rect(x, y, 50, 20), caption);
        // Same read-then-write pattern as TokenField, but keyed by both the character and the
        // attribute.
        int current = data.GetTiersOfCurrentCharacter(character, type);
        data.SetCurrentCharacterAttributeTier(character, type, StringParseToInt(GUI.TextField(new Rect(x + 50, y, 50, 20), current.ToString()), current));
    }

    /// <summary>
    /// Any exception returns def. Example: "12a" and "2147483648" (past int range) both keep def,
    /// while "-5" returns -5.
    /// </summary>
    private int StringParseToInt(string str, int def)
    {
        int result;

        try
        {
            // An empty or non-numeric field keeps def, because int.Parse throws when it fails.
            result = int.Parse(str);
        }
        catch
        {
            return def;
        }

        return result;
    }
}

/*
 * Lets the player type a code on the touch keyboard and redeem it once it has exactly eight
 * characters. Toggle shows or hides the pane and chooses between the Facebook-connected and
 * not-connected groups. It opens the keyboard only when the player is logged in, and it registers
 * or deregisters for hardware Back. While a keyboard is open the component is enabled, so Update
 * trims the input, mirrors it into the letter meshes, closes on cancel and redeems on done. The
 * static setters keep the minimal-mode URL and text in memory and in PlayerPrefs, and a
 * server-response handler reloads both while the pane is active.
 */
using UnityEngine;

/// <summary>
/// Panel for typing and redeeming an eight-character code through the touch keyboard; it registers
/// for hardware Back in both layouts.
/// </summary>
public class CodeRedeemPane : MonoBehaviour, IHardwareBackable
{
    /// <summary>
    /// Serves as both the cap applied to the keyboard text and the exact length RedeemCurrentCode
    /// requires before redeeming.
    /// </summary>
    private const int MaxLength = 8;
    /// <summary>
    /// Non-null only between opening and closing the keyboard; InputAction relies on null to know
    /// it may open a new one.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    public string code = string.Empty;
    public TextMesh[] letterMeshes;
    public TextMesh labelDisplay;
    public GameObject fbConnectedGroup;
    public GameObject fbNotConnectedGroup;

    public GameObject minimalModeGroup;
    public GameObject normalModeGroup;

	const string urlPrefsKey = "URL";
    /// <summary>
    /// Static, so the setters can change it without an instance and every instance shares the
    /// value.
    /// </summary>
    private static string minimalModeButtonURL = string.Empty;
    
    const string defaultTextPrefsKey = "Text";
    private static string minimalModeDefaultText = "1. Graj jak najczęściej\n         i zdobywaj diamenty.\n\n2. Wymieniaj diamenty\n      na powerupy i stroje.";
    public TextMesh minimalModeTextBody;
    public GameObject minimalModeButton;

    private void Awake()
    {
        // Update dereferences keyboard, so the component stays disabled until ToggleKeyboard opens
        // one.
        enabled = false;
        code = string.Empty;
        // Subscribed in Awake and removed in OnDestroy, so these handlers keep running while the
        // pane is hidden.
        User.LoggedIntoFB += LoggedIntoFB;

	    GameDataGetter.ServerRespondedEvent += HandleServerRespondedEvent;
    }

    private void OnDestroy()
    {
        User.LoggedIntoFB -= LoggedIntoFB;
        GameDataGetter.ServerRespondedEvent -= HandleServerRespondedEvent;
    }

    private void HandleServerRespondedEvent()
    {
        // The cached values are refreshed only while the pane is active; a hidden pane keeps what
        // it had.
        if (gameObject.activeSelf)
        {
            minimalModeButtonURL = PlayerPrefs.GetString(urlPrefsKey);
            minimalModeDefaultText = PlayerPrefs.GetString(defaultTextPrefsKey);
        }
    }

    public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);
        // Every show or hide starts from a blank code and the prompt label.
        code = string.Empty;
        labelDisplay.text = "WPISZ KOD";
        
        minimalModeGroup.SetActive(false);
        normalModeGroup.SetActive(true);
        
        // Without a Facebook login only the connect prompt is shown, so no keyboard opens.
        if (User.HasFB())
        {
            fbConnectedGroup.SetActive(true);
            fbNotConnectedGroup.SetActive(false);
            ToggleKeyboard(enable);
        }
        else
        {
            fbConnectedGroup.SetActive(false);
            fbNotConnectedGroup.SetActive(true);
        }
        // Back registration follows enable whether or not a keyboard was opened.
        if (enable)
            HardwareBackHandler.Register(this);
        else
            HardwareBackHandler.Deregister(this); 
    }

    private void ToggleKeyboard(bool enable)
    {
        if (enable)
        {
            // The current code is passed in as the keyboard's starting text.
            keyboard = TouchScreenKeyboard.Open(code, TouchScreenKeyboardType.Default, false, false, false, false);
            // In the editor the component is enabled even without a keyboard, but Update and
            // TrimInputAndDisplay return at once there, so editor input is never read.
            if (keyboard != null || Application.isEditor)
                enabled = true;

            TrimInputAndDisplay();
        }
        else
        {
            if (keyboard != null)
                keyboard.active = false;
            enabled = false;
            keyboard = null;
        }
    }

    /// <summary>
    /// Update only runs while a keyboard is open, so keyboard is non-null here outside the editor.
    /// </summary>
    private void Update()
    {
        // Outside the editor keyboard is non-null here because enabled is set only after a
        // keyboard opened.
        if (Application.isEditor)
            return;

        // Trimming runs first so code holds the latest text before the cancel and done checks.
        TrimInputAndDisplay();
        // A cancelled or dismissed keyboard closes the input without redeeming; a finished one
        // tries to redeem.
        if (!keyboard.active || keyboard.wasCanceled)
            ToggleKeyboard(false);
        else if (keyboard.done)
            RedeemCurrentCode();
    }

    private void TrimInputAndDisplay()
    {
        if (Application.isEditor)
            return;

        if (keyboard != null)
        {
            // Writing the cut text back also trims the keyboard itself, for example "ABCDEFGHIJ"
            // becomes "ABCDEFGH".
            if (keyboard.text.Length > MaxLength)
                keyboard.text = keyboard.text.Substring(0, MaxLength);
            code = keyboard.text;
        }

        // Each mesh shows one character or nothing; with code "AB" and eight meshes, meshes 0 and
        // 1 show A and B and the other six are blank.
        for (int i = 0; i < letterMeshes.Length; i++)
            letterMeshes[i].text = code.Length > i ? code[i].ToString() : string.Empty;
    }

    private void RedeemCurrentCode()
    {
        // Shorter codes are ignored and the keyboard stays open, so the player can keep typing.
        if (code.Length == MaxLength)
        {
            // The keyboard is closed first, so the later TrimInputAndDisplay sees a null keyboard
            // and only blanks the meshes from the cleared code.
            ToggleKeyboard(false);
            CodeRedeemer.RedeemCode(code);
            code = string.Empty;
            TrimInputAndDisplay();
        }
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }

    private void InputAction()
    {
        // Opens a keyboard only when none is open, so repeated taps don't stack keyboards.
        if (keyboard == null)
            ToggleKeyboard(true);
    }

    private void ConfirmAction()
    {
        RedeemCurrentCode();
    }

    private void BackAction()
    {
        Toggle(false);
    }

    private void LoggedIntoFB()
    {
        // Only swaps the groups; the keyboard opens later through InputAction.
        fbConnectedGroup.SetActive(true);
        fbNotConnectedGroup.SetActive(false);
    }

    private void MinimalModeButtonAction()
    {
        // An unset or empty URL makes the button do nothing.
        if (!string.IsNullOrEmpty(minimalModeButtonURL))
            Application.OpenURL(minimalModeButtonURL);
    }

    public static void SetMinimalModeURL(string url)
    {
        minimalModeButtonURL = url;
        // Save writes the value to disk at once, so it persists even if the app is closed before a
        // normal save.
        PlayerPrefs.SetString(urlPrefsKey, url);
        PlayerPrefs.Save();
    }

    public static void SetMinimalModeText(string text)
    {
        minimalModeDefaultText = text;
        PlayerPrefs.SetString(defaultTextPrefsKey, text);
        PlayerPrefs.Save();
    }
}

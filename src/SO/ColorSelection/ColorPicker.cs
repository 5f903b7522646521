// Stand-in for the third-party colour picker asset the game shows (ColorPicker.Create): a small working
// replacement with an "Enter Color" hex field and red/green/blue/alpha sliders that calls back as the colour changes.
using System;
using ColorSelection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single panel that Create points at a starting colour and a callback. Edits in the hex field or
/// the sliders update _color and report each change through that callback.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    [SerializeField] private TMP_InputField hexInput;
    [SerializeField] private Slider redSlider;
    [SerializeField] private Slider greenSlider;
    [SerializeField] private Slider blueSlider;
    [SerializeField] private Slider alphaSlider;

    /// <summary>
    /// Set by Awake, or found lazily by Create when no Awake has run yet.
    /// </summary>
    private static ColorPicker _instance;

    private Color _color;
    private bool _useAlpha;
    /// <summary>
    /// Set while UpdateFields writes the controls. Setting Slider.value raises onValueChanged, so
    /// without this guard, writing redSlider first would call SetColorFromSliders with the old
    /// green and blue and overwrite the colour.
    /// </summary>
    private bool _updatingFields;
    /// <summary>
    /// When true, Update sends the current colour to the callback once on the next frame.
    /// CancelApply, run on ColorSelectionManager.OnColorSelectionOpened, can clear it before that
    /// happens.
    /// </summary>
    private bool _applyPending;
    private Action<Color> _onColorChanged;

    private void Awake()
    {
        _instance = this;

        ColorSelectionManager.OnColorSelectionOpened += CancelApply;

        hexInput.onEndEdit.AddListener(SetColorFromHex);
        redSlider.onValueChanged.AddListener(SetColorFromSliders);
        greenSlider.onValueChanged.AddListener(SetColorFromSliders);
        blueSlider.onValueChanged.AddListener(SetColorFromSliders);
        alphaSlider.onValueChanged.AddListener(SetColorFromSliders);
    }

    public static void Create(Color original, Action<Color> onColorChanged, bool useAlpha)
    {
        if (_instance == null)
        {
            // Passing true also searches inactive objects, so a picker whose object has never been
            // active is still found.
            _instance = FindObjectOfType<ColorPicker>(true);
        }

        // With no picker in the scene, Create does nothing and the callback is never called.
        if (_instance == null) return;

        //A colour other than the one on the panel (a recent colour) is applied, unless the panel was opened on another material
        _instance._applyPending = _instance._color != original;

        _instance._onColorChanged = onColorChanged;
        _instance._useAlpha = useAlpha;
        _instance.alphaSlider.gameObject.SetActive(useAlpha);
        // Loads the controls without calling the callback; any pending apply is left to Update.
        _instance.SetColor(original, false);
    }

    private void CancelApply()
    {
        _applyPending = false;
    }

    private void Update()
    {
        if (!_applyPending) return;

        _applyPending = false;
        _onColorChanged?.Invoke(_color);
    }

    private void OnDestroy()
    {
        ColorSelectionManager.OnColorSelectionOpened -= CancelApply;
    }

    private void SetColorFromHex(string hex)
    {
        if (_updatingFields) return;

        // Accepts input with or without a leading '#' and with surrounding spaces: " #FF8800 "
        // becomes "#FF8800". Unparsable input rewrites the fields from the current colour and
        // discards the typed text.
        if (!ColorUtility.TryParseHtmlString("#" + hex.Trim().TrimStart('#'), out var color))
        {
            UpdateFields();
            return;
        }

        // With alpha off, the existing alpha is kept: "FF000080" gives red with the previous
        // transparency.
        if (!_useAlpha) color.a = _color.a;

        SetColor(color, true);
    }

    private void SetColorFromSliders(float value)
    {
        if (_updatingFields) return;

        // The alpha slider is hidden when alpha is off, so its value is ignored and the current
        // alpha is kept.
        var alpha = _useAlpha ? alphaSlider.value : _color.a;
        SetColor(new Color(redSlider.value, greenSlider.value, blueSlider.value, alpha), true);
    }

    private void SetColor(Color color, bool invokeChange)
    {
        _color = color;
        UpdateFields();

        if (invokeChange)
        {
            _onColorChanged?.Invoke(_color);
        }
    }

    private void UpdateFields()
    {
        _updatingFields = true;

        redSlider.value = _color.r;
        greenSlider.value = _color.g;
        blueSlider.value = _color.b;
        alphaSlider.value = _color.a;
        // Hex text is shown without '#': pure red shows as "FF0000", or as "FF0000FF" when alpha
        // is in use.
        hexInput.text = _useAlpha ? ColorUtility.ToHtmlStringRGBA(_color) : ColorUtility.ToHtmlStringRGB(_color);

        _updatingFields = false;
    }
}

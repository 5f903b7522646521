/*
 * Runs one shared color-picker panel that edits one material at a time and turns bursts of edits
 * into a single undoable command. EnableColorSelection stores the target material and its starting
 * color, executes any command still held from the previous target, and opens the picker. The
 * picker calls back into SetColorOfBufferMaterial, which applies each color at once and restarts a
 * one-second coroutine. When that coroutine finishes with a changed color, it executes the command
 * and takes the current color as the new start. Static events tell listeners when the panel opens
 * or closes and when a delayed edit fires, and they report the material's color on open and close.
 */
using System;
using System.Collections;
using DG.Tweening;
using GeneralSystems.Commands;
using UnityEngine;
using UnityEngine.UI;

namespace ColorSelection
{
    public class ColorSelectionManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, and other classes reach the panel through it; if there is more than one
        /// manager, the last one to wake replaces it.
        /// </summary>
        public static ColorSelectionManager instance;

        [SerializeField] private GameObject colorPicker;
        [SerializeField] private Button closeButton;

        /// <summary>
        /// Each color change restarts this wait, so a command runs only after one full second with
        /// no new change.
        /// </summary>
        private const float DELAY_BEFORE_COMMAND_EXECUTION = 1f;
        
        private const float EXTRA_SCALE = 1.1f;
        private const float NORMAL_SCALE = 1f;
        private const float TWEEN_TIME = 0.25f;
        private const float EXTRA_SCALE_TIME = 0.1f;

        /// <summary>
        /// The emission color is the picked color times 3, alpha included: for example (0.5, 0.2,
        /// 0.1, 1) becomes (1.5, 0.6, 0.3, 3).
        /// </summary>
        public const float COLOR_INTENSITY = 3f;

        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        
        public bool ColorSelectionActive => colorPicker.activeSelf;

        public static event Action OnColorSelectionClosed;
        public static event Action OnColorSelectionOpened;
        public static event Action<Color> OnNewColorAdded;
        public static event Action OnColorCommandInvoked;
        
        private Material _bufferMaterial;
        /// <summary>
        /// When false, the manager neither builds nor executes its own command; FloorColorSelection
        /// passes false and runs its own command from OnColorCommandInvoked.
        /// </summary>
        private bool _createCommand;
        private Coroutine _commandCoroutine;
        /// <summary>
        /// The color before the current edit: it becomes the command's old color and is compared
        /// with the latest color to decide whether anything changed.
        /// </summary>
        private Color _startColor;
        private ColorChangeCommand _colorChangeCommand;

        private void Awake()
        {
            instance = this;

            closeButton.onClick.AddListener(CloseFromButton);
        }

        public void EnableColorSelection(Material material, bool createCommand = true)
        {
            TurnOnColorPicker();
            
            _bufferMaterial = material;
            _createCommand = createCommand;
            _startColor = _bufferMaterial.color;

            // A command still held here belongs to the previous target, so it is executed before
            // the target changes rather than dropped.
            if (_colorChangeCommand != null)
            {
                CommandInvoker.ExecuteCommand(_colorChangeCommand, true);
            }
            
            if (_commandCoroutine != null)
            {
                StopCoroutine(_commandCoroutine);
            }
            
            // Both are cleared so the first change to the new material creates a fresh command
            // with the new start color.
            _commandCoroutine = null;
            _colorChangeCommand = null;

            ColorPicker.Create(_bufferMaterial.color, SetColorOfBufferMaterial, false);

            OnColorSelectionOpened?.Invoke();
            
            // Reports the opening color, so listeners such as the recent-colors row record it.
            InvokeNewColorAdded();
        }

        private void TurnOnColorPicker()
        {
            colorPicker.SetActive(true);
            
            colorPicker.transform.DOComplete();
            // Pop-in: scales to 1.1 over 0.25 s, then settles back to 1 over 0.1 s.
            colorPicker.transform.DOScale(EXTRA_SCALE, TWEEN_TIME).OnComplete(() =>
            {
                colorPicker.transform.DOScale(NORMAL_SCALE, EXTRA_SCALE_TIME);
            });
        }

        public void TurnOffColorPicker()
        {
            // Reports the final color before the panel closes.
            InvokeNewColorAdded();
            
            // The running tween is killed, not completed, so an unfinished open animation does not
            // fire its callback.
            colorPicker.transform.DOKill();
            colorPicker.transform.DOScale(0f, TWEEN_TIME).OnComplete(() =>
            {
                colorPicker.SetActive(false);
            });
        }

        private void CloseFromButton()
        {
            OnColorSelectionClosed?.Invoke();
            TurnOffColorPicker();
        }

        private void SetColorOfBufferMaterial(Color currentColor)
        {
            ApplyMaterialColor(_bufferMaterial, currentColor);

            // If a wait is already pending, this change only restarts it; otherwise it is the
            // first change of an edit, so a command is created from the start color.
            if (_commandCoroutine != null)
            {
                StopCoroutine(_commandCoroutine);
            }
            else
            {
                if (_createCommand)
                {
                    _colorChangeCommand = new ColorChangeCommand(_startColor, _bufferMaterial);
                }
            }

            _commandCoroutine = StartCoroutine(InvokeColorCommand(currentColor));
        }

        public void ApplyMaterialColor(Material material, Color currentColor)
        {
            // Only RGB comes from the picker; the material keeps its own alpha.
            material.color = new Color(currentColor.r, currentColor.g, currentColor.b, material.color.a);

            // Emission is updated only on materials whose _EMISSION keyword is on.
            if (material.IsKeywordEnabled("_EMISSION"))
            {
                material.SetColor(EmissionColor, currentColor * COLOR_INTENSITY);
            }
        }

        /// <summary>
        /// Reopens the picker callback with a given color; it applies to whatever material is
        /// currently stored in _bufferMaterial.
        /// </summary>
        public void ApplyColor(Color color)
        {
            ColorPicker.Create(color, SetColorOfBufferMaterial, false);
        }

        /// <summary>
        /// Stores the latest color in the command right away, then runs the rest after the delay
        /// unless a newer change stops this coroutine first.
        /// </summary>
        private IEnumerator InvokeColorCommand(Color currentColor)
        {
            if (_colorChangeCommand != null)
            {
                _colorChangeCommand.NewColor = currentColor;
            }
            
            yield return new WaitForSeconds(DELAY_BEFORE_COMMAND_EXECUTION);
            
            // Fires for every delayed edit, even when nothing changed and even when _createCommand
            // is false.
            OnColorCommandInvoked?.Invoke();

            if (_startColor == currentColor)
            {
                // On this path the fields are not cleared, so the next change finds
                // _commandCoroutine set and reuses the existing command and start color.
                yield break;
            }
            
            if (_createCommand)
            {
                CommandInvoker.ExecuteCommand(_colorChangeCommand, true);    
            }

            _commandCoroutine = null;
            _colorChangeCommand = null;
            // The applied color becomes the baseline for the next edit.
            _startColor = _bufferMaterial.color;
        }
        
        private void InvokeNewColorAdded()
        {
            // Skipped until a material has been set.
            if (_bufferMaterial != null)
            {
                OnNewColorAdded?.Invoke(_bufferMaterial.color);
            }
        }
    }
}

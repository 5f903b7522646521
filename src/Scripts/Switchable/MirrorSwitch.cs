/*
 * Makes a surface act as a mirror while switched on. Awake builds a per-instance copy of
 * mirrorMaterial whose _BaseMap is a 256x256 render texture filled by a disabled camera found
 * among the children. Switching on puts that material into the FurniturePiece slot and starts a
 * loop that renders the camera once every renderInterval seconds. Switching off restores the
 * slot's original material and stops the loop. OnDestroy frees the texture and the material copy.
 */
using System.Collections;
using System.Collections.Generic;
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class MirrorSwitch : MonoBehaviour, ISwitchable
    {
        [SerializeField] private Material mirrorMaterial;
        /// <summary>
        /// Read once in Awake to build the wait object, so changing it afterwards does not change
        /// the refresh rate.
        /// </summary>
        [SerializeField] private float renderInterval = 0.5f;
        
        [SerializeField] private int index;
        
        private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");
        
        private const int TEXTURE_WIDTH = 256;
        private const int TEXTURE_HEIGHT = 256;
        
        private FurniturePiece _furniturePiece;
        private Material _objectDefaultMaterial;
        private Material _newMaterial;
        private RenderTexture _renderTexture;
        private Renderer _rend;
        private Camera _cam;
        
        private WaitForSeconds _wait;
        
        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _rend = GetComponent<Renderer>();
            _objectDefaultMaterial = _rend.materials[index];
            
            _cam = GetComponentInChildren<Camera>();
            // The camera is disabled so it draws only when Render is called, not every frame.
            _cam.enabled = false;
            
            _wait = new WaitForSeconds(renderInterval);
            
            DisableOnSelect = true;
            SetNewRenderTexture();
        }

        private void SetNewRenderTexture()
        {
            _newMaterial = new Material(mirrorMaterial);
            // 256x256 colour with a 32-bit depth buffer; the texture is created here and destroyed
            // in OnDestroy.
            _renderTexture = new RenderTexture(TEXTURE_WIDTH, TEXTURE_HEIGHT, 32);
            _renderTexture.Create();

            _cam.targetTexture = _renderTexture;
            _newMaterial.SetTexture(BaseMap, _renderTexture);
        }

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;
            
            // The mirror material is shown only while on; turning off puts back the material
            // captured in Awake.
            _furniturePiece.materials[index] = ActiveState ? _newMaterial : _objectDefaultMaterial;
            
            if (ActiveState)
            {
                StartCoroutine(DelayedRender());
            }
            else
            {
                // Stopping all coroutines ends the render loop, and this component runs no other
                // coroutines.
                StopAllCoroutines();
            }
        }

        public void TurnOff()
        {
            _furniturePiece.materials[index] = _objectDefaultMaterial;
            StopAllCoroutines();
        }

        public void TurnOn()
        {
            _furniturePiece.materials[index] = _newMaterial;
            StartCoroutine(DelayedRender());
        }

        private IEnumerator DelayedRender()
        {
            while (true)
            {
                // Renders once right away, then once every renderInterval seconds until the
                // coroutines are stopped.
                _cam.Render();
                yield return _wait;
            }
        }

        private void OnDestroy()
        {
            // The texture and the material copy were created in code, so they are destroyed here
            // explicitly.
            Destroy(_renderTexture);
            Destroy(_newMaterial);
        }
    }
}

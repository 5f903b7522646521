// Custom wallpaper/floor upload panels (hidden until their "+" tile opens them) and the street view behind outer walls.
using System.Linq;
using CustomImagesUpload.UI;
using RoomCreation;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureCustomImagesAndViews(GameObject systems, GameObject room, GameObject canvas)
        {
            // Both upload components get the same panel through their shared base type.
            foreach (var upload in new BaseCustomImageUploadUI[] { Of<CustomWallpaperUpload>(canvas), Of<CustomFloorUpload>(canvas) })
            {
                var panel = Add<CanvasGroup>(upload.gameObject, "panel");
                Set(upload, "canvasGroup", panel, "previewImages", new[] { Add<Image>(panel.gameObject, "preview") });
                foreach (var b in new[] { "uploadImageButton", "confirmImageButton", "closeButton" })
                    Set(upload, b, Add<Image>(panel.gameObject, b).gameObject.AddComponent<Button>());
                // Tiling sliders run from 0.1 to 10 and start at 1, offset sliders from 0 to 1 and
                // start at 0, so a new image starts untiled and unshifted.
                foreach (var s in new[] { "xTilingSlider", "yTilingSlider", "xOffsetSlider", "yOffsetSlider" })
                    Set(upload, s, Add<Slider>(panel.gameObject, s, "minValue", s.Contains("Tiling") ? 0.1f : 0f,
                        "maxValue", s.Contains("Tiling") ? 10f : 1f, "value", s.Contains("Tiling") ? 1f : 0f));
                // The panel is hidden only after all its children and fields are in place.
                panel.gameObject.SetActive(false);
            }
            var picture = Resources.Load<GameObject>("Picture");
            // The component is added only when the Picture prefab loads and lacks one, so a second
            // setup adds none.
            if (picture != null && picture.GetComponent<ObjectsCustomization.CustomImageUpload>() == null)
                Set(picture.AddComponent<ObjectsCustomization.CustomImageUpload>(), "material", new Material((Shader)null) { name = "PictureImage" }, "index", 1);
            var wall = Resources.Load<GameObject>("WallNormal");
            // Returns once WallNormal already carries a WindowView, so the view is built only once
            // per loaded prefab.
            if (wall.GetComponent<WindowView>() != null) return;
            StandInEngine.BuildingAssets = true;
            var view = Node(wall, "View");
            // Nine empty meshes, View0 to View8, are handed to WindowView along with the view
            // child's filter and renderer.
            Set(wall.AddComponent<WindowView>(), "_meshes", Enumerable.Range(0, 9).Select(i => new Mesh { name = "View" + i }),
                "viewMeshFilter", view.AddComponent<MeshFilter>(), "viewMeshRenderer", view.AddComponent<MeshRenderer>());
            StandInEngine.BuildingAssets = false;
        }
    }
}

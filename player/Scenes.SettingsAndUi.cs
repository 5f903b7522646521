/*
 * Builds and wires the settings tabs, main menu, left shop menu, theme button, tips, promotion
 * panel and store button under the canvas, as one of the part steps that Configure runs in turn.
 * Most objects are reached by path from nodes that AddAll named after their component types, such
 * as "GeneralSettings/…" or "TipsManager/…", so those names and the child names made here must
 * agree. Controls are built first and then handed to their owner in one Set call, often through
 * UiFields, which uses each control's object name as the field name. The step relies on Configure
 * having already made the four save slots and the tips' Text nodes.
 */
using System.Linq;
using LeTai.Asset.TranslucentImage;
using Localization;
using TMPro;
using UI;
using UI.CustomElements;
using UI.CustomElements.CustomSliders;
using UI.CustomElements.Tabs.SettingsTabs;
using UI.CustomTweens;
using UI.DreamGardenPromo;
using UI.MainMenu;
using UI.MainMenu.Settings;
using UI.ThemeSwitch;
using UI.Tips;
using UI.Tweening;
using UI.UIMenus;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Shared palette: UiLight and UiDark are paired as the light and dark theme colours, the
        /// two accents mark active or hovered states in each theme, and UiInk is the text colour.
        /// </summary>
        private static readonly Color UiLight = new Color(0.96f, 0.95f, 0.93f), UiDark = new Color(0.16f, 0.17f, 0.2f),
            UiAccent = new Color(0.35f, 0.55f, 0.95f), UiDarkAccent = new Color(0.25f, 0.4f, 0.7f), UiInk = new Color(0.2f, 0.2f, 0.22f);

        // The settings tabs (General, Video, Controls) with their labels, the main menu's buttons, the left menu
        // with the shop categories, the theme button and the themed elements, the promotions and the tips' labels.
        static partial void ConfigureSettingsAndUi(GameObject systems, GameObject room, GameObject canvas)
        {
            // The three settings pages are taken as GameObjects because they become the tab views
            // below.
            var general = Of<GeneralSettings>(canvas).gameObject;
            var video = Of<VideoSettings>(canvas).gameObject;
            var controls = Of<ControlsSettings>(canvas).gameObject;
            var loc = Of<SettingsLocalization>(canvas);
            var tabs = Of<SettingsTabController>(canvas).gameObject;
            // Each tuple holds the tab's view, the button's path under the tab controller, and the
            // SettingsLocalization field that receives the button's label.
            var tabList = new[] { (general, "General", "generalText"), (video, "Video", "graphicsText"), (controls, "Controls", "controlsText") }
                .Select(t =>
                {
                    var button = UiButton(tabs, t.Item2);
                    var text = Add<TextMeshProUGUI>(button.gameObject, "Text", "color", UiInk);
                    text.gameObject.AddComponent<ResizeOnEnable>();
                    Set(loc, t.Item3, text);
                    Add<HoverScaleTween>(button.gameObject, "", "otherTransform", button.transform);
                    // Hover scaling acts on the whole button, while the click squish acts only on
                    // the label.
                    Add<ClickSquishScaleTween>(button.gameObject, "", "useOtherTransform", true, "otherTransform", text.transform);
                    button.gameObject.AddComponent<ButtonAudioNew>();
                    // Set returns the component it was given, so the list holds the three
                    // SettingsTab components in General, Video, Controls order.
                    return Set(button.gameObject.AddComponent<SettingsTab>(), "openButton", button, "tabView", t.Item1,
                        "activeTabColor", UiAccent, "disabledTabColor", UiInk);
                }).ToList();
            // The first entry in that order, General, is the default tab.
            Set(tabs.GetComponent<SettingsTabController>(), "tabs", tabList, "defaultTab", tabList[0]);

            // Each node name doubles as a GeneralSettings field name, because UiFields pairs every
            // control with its object name. Renaming a path here also changes which field it
            // fills.
            var buttons = new[] { "nextLanguage", "previousLanguage", "nextAutoSaveOption", "previousAutoSaveOption",
                "nextMeasurementsOption", "previousMeasurementsOption" }.Select(b => UiButton(general, b)).ToList();
            // The two general toggles start on, while the video toggles below start off.
            var toggles = new[] { "tipsToggle", "hideTallObjectsToggle" }.Select(t => UiToggle(general, t, true)).ToList();
            Set(general.GetComponent<GeneralSettings>(), UiFields(buttons.Concat<Component>(toggles)));
            // The cast makes this a Component array so that both helpers go through the same Set
            // call and receive the same two lists.
            foreach (var helper in new[] { general.AddComponent<ButtonsTween>(), (Component)general.AddComponent<ButtonsSounds>() })
                Set(helper, "buttons", buttons, "toggles", toggles);

            var limit = Node(video, "limitOption");
            // The dropdown sits on an Image named "resolutionDropdown", so UiFields passes it to
            // VideoSettings under that name.
            var dropdown = Add<Image>(video, "resolutionDropdown").gameObject.AddComponent<TMP_Dropdown>();
            var template = Add<TranslucentImage>(dropdown.gameObject, "Template");
            // The template is kept inactive at rest, as a TMP_Dropdown template is; the dropdown
            // builds its open list from it.
            template.gameObject.SetActive(false);
            Set(template.gameObject.AddComponent<DropdownItemThemeSwitch>(), "defaultColor", UiLight, "darkThemeColor", UiDark, "translucentImage", template);
            Set(dropdown, "captionText", Add<TextMeshProUGUI>(dropdown.gameObject, "Label"), "template", template.transform);
            // DropdownIconChanger swaps the arrow image between the closed and open sprites.
            Set(Add<DropdownIconChanger>(dropdown.gameObject, ""), "dropdown", dropdown, "arrowImage", Add<Image>(dropdown.gameObject, "Arrow"),
                "arrowClosed", Blank("ArrowDown"), "arrowOpen", Blank("ArrowUp"));
            var limits = new[] { UiButton(limit, "nextLimitButton"), UiButton(limit, "previousLimitButton") }.ToList();
            var videoToggles = new[] { UiToggle(video, "fullScreenToggle", false), UiToggle(video, "vSyncToggle", false) }.ToList();
            // The fields come from the node names nextLimitButton, previousLimitButton,
            // fullScreenToggle, vSyncToggle and resolutionDropdown, followed by two pairs given by
            // name. ToArray turns the joined sequence back into one argument list.
            Set(video.GetComponent<VideoSettings>(), UiFields(limits.Concat<Component>(videoToggles).Append(dropdown))
                .Concat(new object[] { "fpsLimitText", Add<TextMeshProUGUI>(limit, "fpsLimitText"), "limitOption", limit }).ToArray());
            // The video page gets click sounds but, unlike the general page, no ButtonsTween.
            Set(video.AddComponent<ButtonsSounds>(), "buttons", limits, "toggles", videoToggles);

            // These paths reach the objects made above through the AddAll nodes; for example,
            // "GeneralSettings/tipsToggle/Label" is a child of the tips toggle. The fpsLimitText
            // label here is limitOption/Label, which is separate from the limitOption/fpsLimitText
            // value text given to VideoSettings.
            foreach (var (field, path) in new[] { ("tipsText", "GeneralSettings/tipsToggle/Label"), ("hideTallObjectsText", "GeneralSettings/hideTallObjectsToggle/Label"),
                         ("languageText", "GeneralSettings/LanguageLabel"), ("autosaveText", "GeneralSettings/AutosaveLabel"),
                         ("measurementsText", "GeneralSettings/MeasurementsLabel"), ("resolutionText", "VideoSettings/ResolutionLabel"),
                         ("fullScreenText", "VideoSettings/fullScreenToggle/Label"), ("vSyncText", "VideoSettings/vSyncToggle/Label"),
                         ("fpsLimitText", "VideoSettings/limitOption/Label"), ("sensitivityXText", "ControlsSettings/sensitivitySliderX/Label"),
                         ("sensitivityYText", "ControlsSettings/sensitivitySliderY/Label") })
                Set(loc, field, Add<TextMeshProUGUI>(canvas, path));
            foreach (var axis in new[] { "X", "Y" })
            {
                var slider = Node(controls, "sensitivitySlider" + axis);
                // The Slider is read with GetComponent, so it must already be on the sensitivity
                // node when this runs. The value text is the node's "Value" child.
                Set(slider.AddComponent<SliderValueDisplay>(), "slider", slider.GetComponent<Slider>(), "displayText", Add<TextMeshProUGUI>(slider, "Value"));
            }

            var menu = Node(canvas, "MainMenuUI");
            var mainTexts = Of<MainMenuLocalization>(canvas);
            // Each pair is a button node under MainMenuUI and the MainMenuLocalization field that
            // receives its label.
            foreach (var (button, field) in new[] { ("playButton", "playText"), ("openRoomSelectionButton", "roomsText"),
                         ("openSettingsButton", "settingsText"), ("openWorkshopButton", "workshopText"), ("exitButton", "exitText") })
            {
                var node = Node(menu, button);
                node.AddComponent<HoverButton>();
                var text = Add<TextMeshProUGUI>(node, "Text", "color", UiInk);
                // The label colours are the reverse of the panel's: ink on the light panel, light
                // text on the dark one.
                Set(text.gameObject.AddComponent<TextThemeColorSwitch>(), "defaultColor", UiInk, "darkThemeColor", UiLight);
                Set(mainTexts, field, text);
            }
            // The panel's Image starts in the light colour, which matches the theme switch's
            // default.
            Set(Add<ImageThemeColorSwitch>(menu, "menuPanel", "defaultColor", UiLight, "darkThemeColor", UiDark).GetComponent<Image>(), "color", UiLight);
            foreach (var social in new[] { "Discord", "Twitter", "YouTube" }) Add<Image>(menu, "menuPanel/Socials/" + social).gameObject.AddComponent<SocialMediaButtonHover>();
            // The settings backdrop is a light-tinted translucent blur with spriteBlending 0.2,
            // and its tint follows the theme.
            var blur = Add<TranslucentImage>(menu, "settingsPanel", "color", UiLight, "spriteBlending", 0.2f);
            Set(blur.gameObject.AddComponent<BlurPanelThemeSwitch>(), "defaultColor", UiLight, "darkThemeColor", UiDark, "translucentImage", blur);
            // The slots come from Configure, which adds Slot1 to Slot4 before this step runs.
            // Inactive slots are included, and the texts follow the slots' order.
            var slots = Of<RoomsSelectionManager>(canvas).GetComponentsInChildren<SaveSlot>(true);
            Set(Of<RoomsLoadingLocalization>(canvas), "texts", slots.Select(s => Add<TextMeshProUGUI>(s.gameObject, "LastModified")));

            var theme = Of<ThemeSwitchButton>(canvas).gameObject;
            Add<Image>(theme, "", "color", UiLight);
            // The icon starts on the sun sprite, the same sprite given as defaultSprite.
            Add<ImageThemeSpriteSwap>(theme, "Icon", "defaultSprite", Blank("SunIcon"), "darkSprite", Blank("MoonIcon")).GetComponent<Image>().sprite = Blank("SunIcon");

            var left = Of<LeftUIMenu>(canvas).gameObject;
            var shop = UiButton(left, "shopButton");
            shop.image.color = UiLight;
            // Besides the two theme colours, the shop button carries the accent as its active
            // colour.
            Set(shop.gameObject.AddComponent<MenuThemedButtonWithToggle>(), "defaultColor", UiLight, "darkThemeColor", UiDark, "activeColor", UiAccent);
            var blueprint = UiButton(left, "bluePrintButton");
            Set(blueprint.gameObject.AddComponent<HoverImageColorTween>(), "baseColor", UiLight, "hoverColor", UiAccent, "image", blueprint.image);
            blueprint.gameObject.AddComponent<ButtonAudioNew>();
            var selection = Of<ItemsSelection>(canvas).gameObject;
            var groups = Node(selection, "groupsParent");
            // The same order serves both the buttons and the views, so button k pairs with view k
            // in ItemsSelection.
            var categories = new[] { "Furniture", "Wallpapers", "Floors", "WindowViews", "Weather" };
            // Every category button starts non-interactable.
            var categoryButtons = categories.Select(c => Set(UiButton(left, "buttonsParent/" + c), "interactable", false)).ToList();
            foreach (var b in categoryButtons)
            {
                b.image.color = UiLight;
                Set(b.gameObject.AddComponent<ImageThemeColorSwitch>(), "defaultColor", UiLight, "darkThemeColor", UiDark);
                // Buttons are laid out three per row, 80 apart starting at x -280, with one row
                // down per three. For example, sibling index 4 gives (-200, -80, 0). The index
                // counts all of buttonsParent's children, so an extra child placed before these
                // buttons shifts the grid.
                b.transform.localPosition = new Vector3(-280 + 80 * (b.transform.GetSiblingIndex() % 3), -80 * (b.transform.GetSiblingIndex() / 3), 0);
            }
            var views = categories.Select(c =>
            {
                // Each view lives at "<Category>Group/<Category>View". The scrollbar and scroll
                // fix go on the group node, which is the view's parent.
                var view = Node(groups, c + "Group/" + c + "View");
                Set(view.AddComponent<GridLayoutRefresher>(), "gridLayoutGroup", view.AddComponent<GridLayoutGroup>());
                var bar = Add<Scrollbar>(view.transform.parent.gameObject, "Scrollbar", "enabled", false);
                Add<ScrollNegativeValueFix>(view.transform.parent.gameObject, "", "scrollbar", bar);
                // The group and the view both start inactive, as does groupsParent below, so no
                // category is shown at start.
                view.transform.parent.gameObject.SetActive(false);
                view.SetActive(false);
                return view;
            }).ToList();
            groups.SetActive(false);
            Set(left.GetComponent<LeftUIMenu>(), "shopButton", shop, "bluePrintButton", blueprint, "buttonsParent", Node(left, "buttonsParent").transform);
            // The four button colours cover the active and normal states in each theme.
            Set(selection.GetComponent<ItemsSelection>(), "buttons", categoryButtons, "views", views, "groupsParent", groups,
                "activeButtonColor", UiAccent, "normalButtonColor", UiLight, "darkActiveButtonColor", UiDarkAccent, "darkNormalButtonColor", UiDark);

            var tipTexts = Of<TipsLocalization>(canvas);
            // These names, with "Tip" added, are the nodes that Configure gave a Text child under
            // TipsManager, so the headers land on those same Text objects.
            foreach (var tip in new[] { "camera", "placing", "paint", "interaction" })
                Set(tipTexts, tip + "Header", Add<TextMeshProUGUI>(canvas, $"TipsManager/{tip}Tip/Text"));

            // The promo content is a CanvasGroup child of the promotion UI's object, and it starts
            // hidden.
            var promo = Add<CanvasGroup>(Of<DreamGardenPromoUI>(canvas).gameObject, "Promo");
            promo.gameObject.SetActive(false);
            var close = UiButton(promo.gameObject, "closeButton");
            Set(close.gameObject.AddComponent<ButtonTextColorOnHover>(), "hoverColor", UiAccent, "defaultColor", UiInk,
                "text", Add<TextMeshProUGUI>(close.gameObject, "Text", "text", "Close", "color", UiInk));
            // The Promo node was added one level below DreamGardenPromoUI's object, so its parent
            // holds that component.
            Set(promo.transform.parent.GetComponent<DreamGardenPromoUI>(), "closeButton", close, "promoCanvasGroup", promo, "promoParent", promo.gameObject);
            var store = Of<SteamOverlayButton>(canvas).gameObject;
            Add<Image>(store, "");
            // On hover, the store button swaps between its Idle and Hover canvas groups.
            Set(store.AddComponent<HoverSpriteSwap>(), "idleImage", Add<CanvasGroup>(store, "Idle"), "hoverImage", Add<CanvasGroup>(store, "Hover"));
        }

        /// <summary>
        /// The Button is added to the same object as the Image at the given path.
        /// </summary>
        private static Button UiButton(GameObject parent, string path) => Add<Image>(parent, path).gameObject.AddComponent<Button>();

        /// <summary>
        /// The toggle's isOn is set to the given start state, and Set hands back the Toggle.
        /// </summary>
        private static Toggle UiToggle(GameObject parent, string path, bool on) => Set(Add<Image>(parent, path).gameObject.AddComponent<Toggle>(), "isOn", on);

        /// <summary>
        /// Flattens controls into name, control pairs using each object's name. For example, the
        /// nextLanguage button and tipsToggle give "nextLanguage", button, "tipsToggle", toggle.
        /// </summary>
        private static object[] UiFields(System.Collections.Generic.IEnumerable<Component> parts) =>
            parts.SelectMany(c => new object[] { c.name, c }).ToArray();
    }
}

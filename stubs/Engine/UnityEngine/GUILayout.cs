// Stand-in for UnityEngine.GUILayout (immediate-mode debug GUI): there is no screen to lay out on,
// so labels show nothing, buttons are never pressed and text fields keep the text they are given.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, float value)
        {
            Kind = kind;
            Value = value;
        }

        internal string Kind { get; }

        internal float Value { get; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);

        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;

        public static string TextField(string text, params GUILayoutOption[] options) => text;

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }
    }
}

namespace Welvanix.DisplayLink.MainApplicationBase
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Maps a value linearly from one range onto another: 5 in 0..10 onto 0..2000 gives 1000.
        /// </summary>
        public static float Remap(this float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return (value - fromMin) / (fromMax - fromMin) * (toMax - toMin) + toMin;
        }
    }
}

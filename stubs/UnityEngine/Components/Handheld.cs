// Stand-in for UnityEngine.Handheld: the full-screen movie is only logged.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { CancelOnInput }

    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode,
            FullScreenMovieScalingMode scalingMode)
        {
            // Only logs and returns true; Unity plays the movie.
            Debug.Log("PlayFullScreenMovie " + path);
            return true;
        }
    }
}

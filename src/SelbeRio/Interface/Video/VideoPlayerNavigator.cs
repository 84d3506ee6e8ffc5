/*
 * Where the video player goes when its movie ends or one of its buttons is pressed. The player
 * hands the movie's config in before calling any of these.
 */
namespace SelbeRio.Interface.Video
{
    public abstract class VideoPlayerNavigator
    {
        public MovieConfig config;

        public abstract void doContinue();

        public abstract void doRestart();

        public abstract void doSkip();

        public abstract void goBack();

        public abstract void loadScene(string levelName);

        public abstract void videoDone();
    }
}

// Stand-in for UnityStandardAssets.Cameras.LookatTarget (Unity Standard Assets): the concrete follower the intro camera
// carries beside IntroCamera; it turns nothing here.
namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : AbstractTargetFollower
    {
        protected override void FollowTarget(float deltaTime) { }
    }
}

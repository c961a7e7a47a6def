// Stand-in for UnityEngine.Joint, HingeJoint and CharacterJoint (Unity engine): plain data, not simulated. As in Unity,
// a body and its connectedBody do not collide with each other.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class HingeJoint : Joint { }

    public class CharacterJoint : Joint { }
}

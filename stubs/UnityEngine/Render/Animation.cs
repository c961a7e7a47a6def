// Stand-in for UnityEngine.Animator and Animation (Unity engine): nothing is animated. The animator keeps the
// parameters it is given and the state it was last told to cross-fade to; ToString prints them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        public float speed = 1f;

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        public override string ToString()
        {
            return base.ToString() + " state=" + state + " speed=" + speed + " " +
                   string.Join(" ", parameters.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Animation : Behaviour
    {
        public bool Play() { return true; }
    }
}

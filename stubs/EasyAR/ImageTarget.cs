// Stand-in for the EasyAR SDK: image targets. The tracker is the host's part: it calls
// TrackerFound or TrackerLost when the camera finds or loses the image, which raise the events.
using System;
using UnityEngine;

namespace EasyAR
{
    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;

        public void TrackerFound() { if (TargetFound != null) TargetFound(this); }
        public void TrackerLost() { if (TargetLost != null) TargetLost(this); }
    }

    public class ImageTargetBehaviour : TargetAbstractBehaviour { }
}

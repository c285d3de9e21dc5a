// Stand-in for the TUNE analytics SDK (TuneSDK.TuneListener): the component that receives the SDK's
// native callbacks; with nothing sent, none arrive.
using UnityEngine;

namespace TuneSDK
{
    public class TuneListener : MonoBehaviour
    {
    }
}

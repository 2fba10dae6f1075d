// Stand-in for SunCubeStudio.Localization.UILocalization: holds the localization key of a text object.
using UnityEngine;

namespace SunCubeStudio.Localization
{
    public class UILocalization : MonoBehaviour
    {
        public string _key;
    }
}

// Stand-in for Rewired's Control Mapper screen (Rewired.UI.ControlMapper.ControlMapper), written from this project's calls.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public bool isOpen { get; private set; }

        public void Open()
        {
            isOpen = true;
        }

        // Bindings cannot be changed here, so there is nothing to save.
        public void Close(bool save)
        {
            isOpen = false;
        }
    }
}

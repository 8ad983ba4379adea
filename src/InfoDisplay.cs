/*
 * Refreshes one text element every frame with the value chosen by Display: how full the cargo hold
 * is, the camera's position and heading, or a loading notice until the game is Active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class InfoDisplay : MonoBehaviour
    {
        public InfoDisplays Display;
        public Text Mesh;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            switch (Display)
            {
                case InfoDisplays.PercentCargoHold:
                    // The integer percentage is divided back to a fraction because the P format
                    // multiplies by 100, so 40 is shown as 40.00 % in the current culture's style.
                    Mesh.text = string.Format("{0:P}", GlobalLogic.Instance.Game.PercentCargoFull / 100f);
                    break;

                case InfoDisplays.Location:
                    Mesh.text = string.Format("LOC: {0}\r\nHEAD:{1}\r\nBASE:",
                                                  Camera.main.transform.localPosition,
                                                  Camera.main.transform.forward);
                    break;
                case InfoDisplays.SystemLoading:
                    // Shown while asteroids are still being placed and blank once the state is
                    // Active.
                    Mesh.text = GlobalLogic.Instance.Game.State == GameStates.Active ? string.Empty : "system loading...";
                    break;
            }
        }
    }
}

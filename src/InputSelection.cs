/*
 * Turns InputDetection events into map taps and item picks on the GlobeCamera. A press records its
 * position. A hold, throttled, raycasts interactive objects and selects a coin or god token, which
 * marks the press as used. A release that picked nothing and moved less than maxInputDelta pixels
 * from the press becomes a tap: it is raycast against the map layer and forwarded to InputManager.
 */
using UnityEngine;

[RequireComponent(typeof(GlobeCamera))]
public class InputSelection : MonoBehaviour {

    [SerializeField] InputDetection input;

    Vector3 inputStartPosition;
    float inputStartTime;

    float minTapTime = 0.5f;
    /// <summary>
    /// Pixel distance a press may move and still count as a tap; Awake raises it on small screens
    /// and on screens that report no DPI.
    /// </summary>
    float maxInputDelta = 40;

    GlobeCamera globeCam;
    float lastHoldTime;
    RaycastHit _hitInfo;
    Ray _ray;
    bool isSmallScreen;

    bool pickedItemInPress;

    void Tap(Vector3 _position) {
        _ray = globeCam.UnityCamera.ScreenPointToRay(_position);
        // A hit tile is selected through its HexTileTrigger, and the screen click goes to
        // InputManager whether or not anything was hit.
        if (Physics.Raycast(_ray, out _hitInfo, (globeCam.UnityCamera.farClipPlane - 1f), LayersMasks.MAP))
        {
            HexTileTrigger htt = _hitInfo.collider.GetComponent<HexTileTrigger>();
            if(htt != null)
            {
                htt.Select();
            }
        }

        
            InputManager.Instance.NotifyScreenClicked(_position);
         
    }


    void Awake() {

        
        // For example, 460 dpi at 1080x1920 gives about 2.35 by 4.17 inches, a 4.8 inch diagonal,
        // so the screen counts as small and the tap threshold becomes 60 * 460 / 230 = 120 pixels;
        // screens of 6 inches or more keep 40.
        float dpi = Screen.dpi;
        if (dpi == 0)
        {
            maxInputDelta = 60;
            Debug.Log("Device DPI not set");
        }
        else
        {
            float width = Screen.width / dpi;
            float height = Screen.height / dpi;
            float diagonalInches = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
            if (diagonalInches < 6)
            {
                maxInputDelta = 60;
                setmaxInputDelta();
                isSmallScreen = true;
            }

            Debug.Log("DPI: " + dpi + " ScreenSize: " + diagonalInches.ToString() + "\"");
        }

        globeCam = GetComponent<GlobeCamera>();
    }

    void setmaxInputDelta() {
        float dpi = Screen.dpi;
        if (dpi == 0)
        {
            Debug.Log("Device DPI not set");
        }
        else
        {

            // Scales the threshold with pixel density relative to 230 dpi, and never lets it drop
            // below 60.
            maxInputDelta = 60 * (dpi/230);
            if (maxInputDelta < 60) {
                maxInputDelta = 60;
            }
        }
    }


    void OnEnable() {
        input.OnHold += HoldHandler;
        input.OnReleased += ReleaseHandler;
        input.OnPressed += PressedHandler;
    }

    void OnDisable() {
        input.OnHold -= HoldHandler;
        input.OnReleased -= ReleaseHandler;
        input.OnPressed -= PressedHandler;
    }

    private void HoldHandler(Vector3 _position) {
        // Hold raycasts run at most once every half second of scaled time.
        if (lastHoldTime > Time.time) {
            return;
        }

        lastHoldTime = Time.time + 0.5f;
        _ray = globeCam.UnityCamera.ScreenPointToRay(_position);
        if (Physics.Raycast(_ray, out _hitInfo, 1000f, LayersMasks.INTERACTIVES))
        {
            Coin coin = _hitInfo.collider.GetComponent<Coin>();
            if (coin != null)
            {
                pickedItemInPress = true;
                coin.Select();
                
            }
            else
            {
                GodToken godToken = _hitInfo.collider.GetComponent<GodToken>();
                if (godToken != null)
                {
                    pickedItemInPress = true;
                    godToken.Select();
                }
            }
        }
    }

    private void ReleaseHandler(Vector3 _position) {
        if (pickedItemInPress)
        {
            Debug.Log("JUST RELEASE!!!!");
            return;
        }

        if ((inputStartPosition - _position).magnitude < maxInputDelta)
        {
            Tap(_position);
        }
    }

    private void PressedHandler(Vector3 _position) {
        pickedItemInPress = false;
        inputStartTime = Time.realtimeSinceStartup;
        inputStartPosition = _position;
    }
}

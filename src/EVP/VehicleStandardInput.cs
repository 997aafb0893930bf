/*
 * Turns keyboard axes and on-screen touch buttons into steering, throttle, brake and handbrake
 * values on a VehicleController, and drives brake lights, mirror cameras and camera changes. Start
 * finds the MissionControl on "_Main", builds the touch buttons through AddInterface and finds the
 * light and mirror objects by name. The buttons live in static fields, so all instances share them
 * and only the first Start that finds a field null creates that button. Update only latches the
 * reset key, and FixedUpdate reads every input, writes the results to target and performs any
 * pending reset. FixedUpdate reads the handbrake, gas, brake, steering and camera buttons without
 * null checks, so it relies on Start having created them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EVP
{
    /// <summary>
    /// This script provides user input to the vehicle controller.
    /// This is an example of how to use the vehicle controller.
    /// </summary>
    public class VehicleStandardInput : MonoBehaviour
    {

        [HideInInspector]
        public VehicleCameraController vehicleCameraController;
 
        // VehicleController component will be updated with inputs from this script
        public VehicleController target;

        /// <summary>
        /// Set in Start from the "_Main" object and left null if that object is missing. In that
        /// case Start skips the time, compass, target and mirror buttons, camera presses are
        /// ignored, and mission status never forces the handbrake.
        /// </summary>
        private MissionControl MissionManager;

        // Bool to indicate whether vehicle is continuously accelerating for forward or reverse
        public bool continuousForwardAndReverse = true;

        // Names of input axes to read vehicle inputs from
        // Names can be seen and changed in the Input panel of Unity's Project Settings
        public string steerAxis = "Horizontal";
        /// <summary>
        /// Read only in SingleAxis mode. The positive half of this axis is throttle and the
        /// negative half is brake.
        /// </summary>
        public string throttleAndBrakeAxis = "Vertical";
        /// <summary>
        /// This axis and brakeAxis are read only when throttleAndBrakeInput is SeparateAxes.
        /// </summary>
        public string throttleAxis = "Fire2";
        public string brakeAxis = "Fire3";
        public string handbrakeAxis = "Jump";

        // Enumerator to store throttle and brake input methods
        public enum ThrottleAndBrakeInput { SingleAxis, SeparateAxes }
        // Choose which throttle and brake input method this vehicle will use
        public ThrottleAndBrakeInput throttleAndBrakeInput;

        // KeyCode used to reset vehicle
        // This KeyCode can be changed at runtime via the inspector
        public KeyCode resetVehicleKey = KeyCode.Return;

        /// <summary>
        /// Brake state from the previous FixedUpdate, so the brake lights change only when the
        /// state flips. Only the SingleAxis branch updates it.
        /// </summary>
        private bool OldBrakePressed;
        /// <summary>
        /// Static, so every instance shares one set of buttons. Unity's == treats destroyed objects
        /// as null, so a later Start rebuilds any button whose object has been destroyed.
        /// </summary>
        static private GameObject fireTouchLeft = null;
        static private GameObject fireTouchRight;
        static private GameObject fireTouchGas;
        static private GameObject fireTouchBrake;
        static private GameObject fireTouchHandbrake;
        static private GameObject fireTouchFunction;
        static private GameObject fireTouchBack;
        static private GameObject fireTouchCamera;
        static private GameObject fireTouchTime;
        static private GameObject fireTouchCompass;
        static private GameObject fireTouchTarget;
        static private GameObject fireTouchMirror;
        static private GameObject fireTouchCamL1;
        static private GameObject fireTouchCamL2;
        static private GameObject fireTouchCamC1;
        static private GameObject fireTouchCamC2;
        static private GameObject fireTouchCamR1;
        static private GameObject fireTouchCamR2;
        /// <summary>
        /// Start overwrites these with GameObject.Find results, so values set in the inspector are
        /// replaced.
        /// </summary>
        public GameObject lightBackCR;
        public GameObject lightBackCL;
        public GameObject lightBackTR;
        public GameObject lightBackTL;

        /// <summary>
        /// Like the lights, Start overwrites both mirrors with the result of a scene-wide Find by
        /// name.
        /// </summary>
        public GameObject LeftMirror;
        public GameObject RightMirror;
        private int MirrorState;


        /// <summary>
        /// Set in Update and consumed in FixedUpdate. The latch is needed because GetKeyDown is
        /// true for only one frame, and FixedUpdate may not run in that frame.
        /// </summary>
        private bool m_doReset;


        // Start
        void Start()
        {
            // Next free slot in the top icon row. Each icon actually created takes 20 + jy and
            // then advances it, so skipped icons leave no gaps. With no time limit: back 20,
            // camera 21, compass 22, target 23, mirror 24.
            int jy = 0;

            // GameObject.Find matches by name and only finds active objects.
            GameObject GOMain = GameObject.Find("_Main");

            if (GOMain == null)
            {
                Debug.LogError("Cannot find Main object");
            }
            else
            {
                MissionManager = GOMain.GetComponent<MissionControl>();
            }


            Debug.Log("Adding Interface to object: " + this.name + " / " + this.gameObject.name);

            if(fireTouchLeft == null)
            {
                // Each pos value selects a fixed screen spot in AddInterface: 1 and 2 sit
                // bottom-left, 11 to 13 form the right column, 20 to 25 the top row and 31 to 36
                // the camera grid. The mode value is copied to Joystick.Mode.
                fireTouchLeft = AddInterface("_TouchPadWheelL", 0, "Textures/WheelL", "Textures/WheelL", 1);
            }

            if(fireTouchRight == null)
            { 
                fireTouchRight = AddInterface("_TouchPadWheelR", 0, "Textures/WheelR", "Textures/WheelL", 2);
            }

            if(fireTouchGas == null)
            {
                fireTouchGas = AddInterface("_TouchPadAccelerate", 0, "Textures/Gas", "Textures/Gas", 11);
            }

            if (fireTouchBrake == null)
            {
                fireTouchBrake = AddInterface("_TouchPadBrake", 0, "Textures/Brake", "Textures/Brake", 12);
            }

            if (fireTouchHandbrake == null)
            {
                fireTouchHandbrake = AddInterface("_TouchPadHandbrake", 0, "Textures/Handbrake", "Textures/Brake", 13);
            }

            if (fireTouchBack == null)
            {
                fireTouchBack = AddInterface("_TouchPadBack", 0, "Textures/back", "Textures/Brake", 20+jy);
                jy++;
            }

            if (fireTouchCamera == null)
            {
                fireTouchCamera = AddInterface("_TouchPadCamera", 0, "Textures/camera", "Textures/Brake", 20+jy);
                jy++;
            }
            if ((fireTouchTime == null) && (MissionManager!=null))
            {
                // The time icon takes a slot only when the mission has a positive time limit.
                if (MissionManager.TimeLimit > 0.0f)
                {
                    fireTouchTime = AddInterface("_TouchPadTime", 1, "Textures/time", "Textures/Brake", 20 + jy);
                    jy++;
                }
            }

            if ((fireTouchCompass == null) && (MissionManager != null))
            {
                fireTouchCompass = AddInterface("_TouchPadCompass", 2, "Textures/compass", "Textures/Brake", 20 + jy);
                jy++;
            }

            if ((fireTouchTarget == null) && (MissionManager != null))
            {
                // The target icon is made only when the mission has at least one checkpoint.
                if(MissionManager.Checkpoints.Length>0)
                {
                    fireTouchTarget = AddInterface("_TouchPadTarget", 3, "Textures/target", "Textures/pointer", 20 + jy);
                    jy++;
                }
            }

            if ((fireTouchMirror == null) && (MissionManager != null))
            {
                fireTouchMirror = AddInterface("_TouchPadMirror",0, "Textures/mirror", "Textures/mirror", 20 + jy);
                jy++;
            }

            if (fireTouchCamL1 == null)
            {
                fireTouchCamL1 = AddInterface("_fireTouchCamL1", 4, "Textures/camerabutton", "Textures/camerabutton", 31);
            }
            if (fireTouchCamL2 == null)
            {
                fireTouchCamL2 = AddInterface("_fireTouchCamL2", 4, "Textures/camerabutton", "Textures/camerabutton", 32);
            }

            if (fireTouchCamC1 == null)
            {
                fireTouchCamC1 = AddInterface("_fireTouchCamC1", 4, "Textures/camerabutton", "Textures/camerabutton", 33);
            }

            if (fireTouchCamC2 == null)
            {
                fireTouchCamC2 = AddInterface("_fireTouchCamC2", 4, "Textures/camerabutton", "Textures/camerabutton", 34);
            }

            if (fireTouchCamR1 == null)
            {
                fireTouchCamR1 = AddInterface("_fireTouchCamR1", 4, "Textures/camerabutton", "Textures/camerabutton", 35);
            }

            if (fireTouchCamR2 == null)
            {
                fireTouchCamR2 = AddInterface("_fireTouchCamR2", 4, "Textures/camerabutton", "Textures/camerabutton", 36);
            }

            // Lights are found by scene-wide name. Any that are missing stay null, and
            // LightsBrakes skips them.
            lightBackCR = GameObject.Find("LightBackCR");
            lightBackCL = GameObject.Find("LightBackCL");
            lightBackTR = GameObject.Find("LightBackTR");
            lightBackTL = GameObject.Find("LightBackTL");


            Debug.Log("Create vehicle input interface for object"+ gameObject.name);

            // Only the centre-right light is checked before logging this error.
            if (lightBackCR == null)
            {
                Debug.LogError("Back light not found");
            }
            // Start with the lights off, which matches OldBrakePressed starting false.
            LightsBrakes(0);

            LeftMirror = GameObject.Find("MirrorL-Cam");
            RightMirror = GameObject.Find("MirrorR-Cam");
            // MirrorState 0 means both mirror cameras are hidden; the mirror button toggles
            // between 0 and 1. Find returns null for a mirror that is absent or already hidden, as
            // for a second vehicle after the first one hid them.
            MirrorState = 0;
            if (LeftMirror != null) LeftMirror.SetActive(false);
            if (RightMirror != null) RightMirror.SetActive(false);
        }

        /// <summary>
        /// Creates a named object with a GUITexture and a Joystick. It places the object in
        /// viewport units (0 to 1, origin bottom-left): position is the centre and localScale is
        /// the size. It then stores the same rectangle in pixels as RealRect, loads the back and
        /// front textures from Resources and enables the Joystick.
        /// </summary>
        private GameObject AddInterface(string name, int mode, string textureback, string texturefront, int pos)
        {
            float sizeX = 0.20f;
            float sizeY = 0.20f;
            float BigSizeX = 0.25f;
            float BigSizeY = 0.25f;

            // X sizes are divided by the aspect ratio so buttons are square on screen. At
            // 1920x1080 (aspect 1.778), a 0.25 button is 0.1406 of the width, which is 270 px
            // wide, matching 0.25 of 1080 = 270 px tall.
            float aspect = (float)Screen.width / (float)Screen.height;

            // Physical screen height in centimetres. If Screen.dpi is 0, this float division gives
            // infinity and the small size is chosen.
            float heightCm = (float)Screen.height / Screen.dpi * 2.54f;

            // Screens taller than 9 cm use 0.16 instead of 0.25 for the big buttons. For example,
            // 1080 px at 326 dpi is about 8.4 cm, so it keeps 0.25.
            if (heightCm > 9.0f)
            {
                BigSizeX = 0.16f;
                BigSizeY = 0.16f;
            }
            Debug.Log("AddInterface "+ textureback);

            Texture2D TextureB = null;
            // An empty path skips loading. A missing resource only logs, and the GUITexture is
            // left without a texture.
            if (textureback != string.Empty)
            {
                TextureB = (Texture2D)Resources.Load(textureback);

                if (TextureB == null)
                {
                    Debug.Log("!!! TEXTURE BACK NOT FOUND !!!");
                }
            }

            GameObject T = new GameObject(name);
            Debug.Log("add interface "+ name);
            T.AddComponent<GUITexture>();
            T.AddComponent<Joystick>();
            // Fallback placement. Every pos that Start passes has its own case below, which
            // overwrites these values.
            T.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            T.transform.position = new Vector3(pos * 0.2f, 0.1f, 0);



            // Set to 1, so the layout block below always runs.
            int mKeepRound = 1;

            if (mKeepRound == 1)
            {
                
                // The two steering pads are 0.2 of the screen width and height with no aspect
                // correction. The left pad spans x 0 to 0.2 and the right pad spans x 0.2 to 0.4,
                // both on the bottom edge.
                if(pos == 1)
                {
                    sizeX = 0.2f;
                    sizeY = 0.2f;
                    T.transform.position = new Vector3(0.0f + sizeX * 0.5f, 0.0f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 2)
                {
                    sizeX = 0.2f;
                    sizeY = 0.2f;
                    T.transform.position = new Vector3(0.2f + sizeX * 0.5f, 0.0f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                
                // Right column flush with the right edge, stacked upward from the bottom: 13
                // (handbrake) in row 0, 12 (brake) in row 1, 11 (gas) in row 2 and 10 in row 3.
                // Start passes no 10.
                if (pos == 10)
                {
                    sizeX = BigSizeX / aspect;
                    sizeY = BigSizeY;
                    T.transform.position = new Vector3(1.0f - sizeX * 0.5f, 3.0f * BigSizeY + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 11)
                {
                    sizeX = BigSizeX / aspect;
                    sizeY = BigSizeY;
                    T.transform.position = new Vector3(1.0f - sizeX * 0.5f, 2.0f * BigSizeY + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 12)
                {
                    sizeX = BigSizeX / aspect;
                    sizeY = BigSizeY;
                    T.transform.position = new Vector3(1.0f - sizeX * 0.5f, 1.0f * BigSizeY + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 13)
                {
                    sizeX = BigSizeX / aspect;
                    sizeY = BigSizeY;
                    T.transform.position = new Vector3(1.0f-sizeX * 0.5f, 0.0f*BigSizeY + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                // The width left after the right column is split into three camera-grid columns.
                // At aspect 1.778 with BigSize 0.25: sizeXIcons = 0.1406 and TopSizeX = 0.2865.
                float sizeXIcons = BigSizeX / aspect;
                float TopSizeX = (1.0f - sizeXIcons) / 3.0f;

                // Top-row icons are 0.15 tall and square on screen, touching the top edge. Slot k
                // starts at x = k * sizeX.
                if (pos == 20)
                {
                    sizeX = 0.15f/aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(0.0f*sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 21)
                {
                    sizeX = 0.15f / aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(1.0f * sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 22)
                {
                    sizeX = 0.15f / aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(2.0f * sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 23)
                {
                    sizeX = 0.15f / aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(3.0f * sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 24)
                {
                    sizeX = 0.15f / aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(4.0f * sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

               if (pos == 25)
                {
                    sizeX = 0.15f / aspect;
                    sizeY = 0.15f;
                    T.transform.position = new Vector3(5.0f * sizeX + sizeX * 0.5f, 1.0f - sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                // Camera grid of three columns (L, C, R). Buttons ending in 1 sit at y 0.3 to
                // 0.55, and those ending in 2 sit at y 0.55 to 0.8.
                if (pos == 31)
                {
                    sizeX = TopSizeX;
                    sizeY = 0.25f;
                    T.transform.position = new Vector3(0.0f*TopSizeX + sizeX * 0.5f, 0.3f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                if (pos == 32)
                {
                    sizeX =  TopSizeX;
                    sizeY = 0.25f;
                    T.transform.position = new Vector3(0.0f * TopSizeX + sizeX * 0.5f, 0.55f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }
                if (pos == 33)
                {
                    sizeX = TopSizeX;
                    sizeY = 0.25f;

                    T.transform.position = new Vector3(1.0f * TopSizeX + sizeX * 0.5f, 0.3f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }



                if (pos == 34)
                {
                    sizeX = TopSizeX;
                    sizeY = 0.25f;
                    T.transform.position = new Vector3(1.0f * TopSizeX + sizeX * 0.5f, 0.55f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                if (pos == 35)
                {
                    sizeX = TopSizeX;
                    sizeY = 0.25f;
                    T.transform.position = new Vector3(2.0f * TopSizeX + sizeX * 0.5f, 0.3f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }

                if (pos == 36)
                {
                    sizeX = TopSizeX;
                    sizeY = 0.25f;
                    T.transform.position = new Vector3(2.0f * TopSizeX + sizeX * 0.5f, 0.55f + sizeY * 0.5f, 0);
                    T.transform.localScale = new Vector3(sizeX, sizeY, 0);
                }


            }

            // Converts to a pixel rectangle with a top-left origin, so y is flipped. For gas at
            // 1920x1080: rx = ry = 270, px = 0.9297*1920 - 135 = 1650 and py = (1 - 0.625)*1080 -
            // 135 = 270.
            int rx = (int)(T.transform.localScale.x * Screen.width);
            int ry = (int)(T.transform.localScale.y * Screen.height);

            int px = (int)(T.transform.position.x * Screen.width - rx * 0.5f);
            int py = (int)((1.0f - T.transform.position.y) * Screen.height - ry * 0.5f);

            Debug.Log("GUI=" + name + " Aspect=" + aspect + " SizeX=" + sizeX + " SizeY=" + sizeY + " Screen.width=" + Screen.width + " Screen.height=" + Screen.height + " RealRect=" + px + " " + py + " " + rx + " " + ry);

            T.tag = "joystick";

            if (TextureB != null)
            {
                T.GetComponent<GUITexture>().texture = TextureB;
            }

            T.GetComponent<Joystick>().touchPad = false;
            T.GetComponent<Joystick>().enabled = true;
            T.GetComponent<Joystick>().PosIndex = pos;
            T.GetComponent<Joystick>().Mode = mode;
            T.GetComponent<Joystick>().RealRect = new Rect(px, py, rx, ry);

            // The front texture becomes the Joystick overlay only if it loads. Otherwise the
            // overlay is left unset.
            Texture2D TextureF = null;
            if (texturefront != string.Empty)
            {
                TextureF = (Texture2D)Resources.Load(texturefront);

                if (TextureF == null)
                {
                    Debug.Log("!!! TEXTURE FRONT NOT FOUND !!!");
                }
                else
                {
                    T.GetComponent<Joystick>().overlayTexture = TextureF;
                }
            }



            T.GetComponent<GUITexture>().enabled = true;

            T.GetComponent<Joystick>().Enable();
            T.GetComponent<Joystick>().Restart();
            return T;
        }

        /// <summary>
        /// Falls back to a VehicleController on the same object when none is assigned.
        /// </summary>
        void OnEnable()
        {
            if (target == null)
            {
                target = GetComponent<VehicleController>();
            }
        }


        /// <summary>
        /// Only latches the reset request. All inputs are applied in FixedUpdate.
        /// </summary>
        void Update()
        {

            if (target == null)
            {
                return;
            }

            if (Input.GetKeyDown(resetVehicleKey))
            {
                m_doReset = true;
            }
        }


        /// <summary>
        /// Mode 1 enables the light renderers and Mode 0 disables them. Any other value does
        /// nothing. Each light found must carry a Renderer.
        /// </summary>
        private void LightsBrakes(int Mode)
        {
            if (Mode == 1)
            {
                if (lightBackCR != null)
                {
                   lightBackCR.GetComponent<Renderer>().enabled = true;
                }
                if (lightBackCL != null)
                {
                    lightBackCL.GetComponent<Renderer>().enabled = true;
                }
                if (lightBackTR != null)
                {
                    lightBackTR.GetComponent<Renderer>().enabled = true;
                }
                if (lightBackTL != null)
                {
                    lightBackTL.GetComponent<Renderer>().enabled = true;
                }
            }

            if (Mode == 0)
            {
                if (lightBackCR != null)
                {
                    lightBackCR.GetComponent<Renderer>().enabled = false;
                }
                if (lightBackCL != null)
                {
                    lightBackCL.GetComponent<Renderer>().enabled = false;
                }
                if (lightBackTR != null)
                {
                    lightBackTR.GetComponent<Renderer>().enabled = false;
                }

                if (lightBackTL != null)
                {
                    lightBackTL.GetComponent<Renderer>().enabled = false;
                }
            }

        }

        /// <summary>
        /// Collects axis and touch input, resolves throttle and reverse, applies camera and mirror
        /// presses, then writes steer, throttle, brake and handbrake to target and performs any
        /// latched reset.
        /// </summary>
        void FixedUpdate()
        {

            if (target == null)
            {
                return;
            }

            // Check the steering axis input
            float steerInput = Mathf.Clamp(Input.GetAxis(steerAxis), -1, 1);

            // Check the handbrake input
            float handbrakeInput = Mathf.Clamp01(Input.GetAxis(handbrakeAxis));


            // A MissionStatus above 0 forces the full handbrake regardless of player input.
            if (MissionManager != null)
            {
                if(MissionManager.MissionStatus>0)
                {
                    handbrakeInput = 1.0f;
                }
            }
            // The handbrake pad counts only while gas is not held, so holding both gives throttle
            // without the handbrake.
            if(fireTouchHandbrake.GetComponent<Joystick>().IsFingerDown && !fireTouchGas.GetComponent<Joystick>().IsFingerDown)
            {
                handbrakeInput = 1.0f;
            }

            float throttleInput;
            float brakeInput;

            if (throttleAndBrakeInput == ThrottleAndBrakeInput.SeparateAxes)
            {
                // Check the throttle input
                throttleInput = Mathf.Clamp01(Input.GetAxis(throttleAxis));

                // Check the brake input
                brakeInput = Mathf.Clamp01(Input.GetAxis(brakeAxis));
                Debug.LogError("BrakeX");
            }
            else      // CASE USED FOR MOBILE
            {
                // Check the throttle and brake input
                throttleInput = Mathf.Clamp01(Input.GetAxis(throttleAndBrakeAxis));
                // One axis is split into two 0 to 1 values. For example, an axis of -0.6 gives
                // throttle 0 and brake 0.6.
                brakeInput = Mathf.Clamp01(-Input.GetAxis(throttleAndBrakeAxis));



                // Touch pads override the axis with full input.
                if (fireTouchGas.GetComponent<Joystick>().IsFingerDown)
                {
                    throttleInput = 1.0f;
                }


                bool BrakePressed = fireTouchBrake.GetComponent<Joystick>().IsFingerDown;

                // Axis braking above 0.1 counts as a press. It lights the lamps and becomes full
                // brake, while 0.05 stays at 0.05 with the lamps off.
                if (brakeInput > 0.1f)
                {
                    BrakePressed = true;
                }

                if (BrakePressed)
                {
                    brakeInput = 1.0f;
                }

                // Lights switch only on the off-to-on and on-to-off edges, not on every frame.
                if ((OldBrakePressed == false) && (BrakePressed == true))
                {
                    LightsBrakes(1);
                }


                if ((OldBrakePressed == true) && (BrakePressed == false))
                {
                    LightsBrakes(0);
                }


                OldBrakePressed = BrakePressed;
            }

            float throttle;
            float reverse;

            // Worked cases: at speed 0 with brake 1, throttle becomes -1 (drive backward) and
            // reverse 0. At speed -2 with throttle 1, throttle is 0 and reverse is 1, so the car
            // brakes before moving forward.
            if (continuousForwardAndReverse)
            {
                // A fairly pointless exercise, but we want to isolate the throttle and reverse inputs
                // so they are in the range of 0 to 1 instead of -1 to 1
                // This allows the vehicle to be driven forward or in reverse while continuously
                // accelerating in either direction.

                float forwardMinSpeed = 0.1f;
                // Both thresholds are 0.1. reverseMinSpeed is also the dead zone for brakeInput
                // and throttleInput in the tests below.
                float reverseMinSpeed = 0.1f;

                if (target.speed > forwardMinSpeed)     // Check whether vehicle is travelling forward
                {
                    // If so, throttle goes forward
                    throttle = throttleInput;

                    // Reverse goes reverse
                    reverse = brakeInput;
                }
                else if (brakeInput > reverseMinSpeed)  // Check whether brake/reverse input is active
                {
                    // If so, throttle goes reverse
                    throttle = -brakeInput;

                    // Zero out reverse
                    reverse = 0f;
                }
                else if (throttleInput > reverseMinSpeed)   // Check whether throttle input is active
                {
                    if (target.speed < -forwardMinSpeed)    // Check whether vehicle is travelling in reverse
                    {
                        // If so, the throttle input brakes the vehicle first
                        throttle = 0f;

                        // Reverse goes reverse
                        reverse = throttleInput;
                    }
                    else
                    {
                        // Throttle goes forward
                        throttle = throttleInput;

                        // Zero out reverse
                        reverse = 0f;
                    }
                }else
                {
                    // Set default values if none of the above input is active
                    throttle = 0;
                    reverse = 0;
                }
            }
            else
            {
                // Reverse when pressing a control key
                bool reverseKeyDown = (Input.GetKey(KeyCode.LeftControl)) || (Input.GetKey(KeyCode.RightControl));

                // Without continuous mode, holding Control turns brake input into reverse
                // throttle, and forward throttle input is dropped.
                if (!reverseKeyDown)
                {
                    throttle = throttleInput;
                    reverse = brakeInput;
                }else
                {
                    throttle = -brakeInput;
                    reverse = 0;
                }

            }


            // Axis steering is written first, then the touch pads override it. If both pads are
            // held, right wins because it is checked last.
            target.steerInput = steerInput;

            if (fireTouchLeft.GetComponent<Joystick>().IsFingerDown)
            {
                target.steerInput = -1.0f;
            }

            if (fireTouchRight.GetComponent<Joystick>().IsFingerDown)
            {
                target.steerInput = 1.0f;
            }


            // The camera buttons are made even without MissionManager, so each press checks for it.
            if (MissionManager != null && fireTouchCamL1.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetCamera("CamL1");
            }
            if (MissionManager != null && fireTouchCamL2.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetCamera("CamL2");
            }

            if (MissionManager != null && fireTouchCamC1.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetCamera("CamC1");
            }

            if (MissionManager != null && fireTouchCamC2.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetFollowCamera();
            }

            if (MissionManager != null && fireTouchCamR1.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetCamera("CamR1");
            }

            if (MissionManager != null && fireTouchCamR2.GetComponent<Joystick>().IsPressed())
            {
                MissionManager.SetCamera("CamR2");
            }

            // The mirror button exists only if MissionManager was found when it was created, hence
            // the null check. Each press flips both mirror cameras together.
            if (fireTouchMirror != null && fireTouchMirror.GetComponent<Joystick>().IsPressed())
            {
                if (MirrorState == 1)
                {
                    MirrorState = 0;
                    if (LeftMirror != null) LeftMirror.SetActive(false);
                    if (RightMirror != null) RightMirror.SetActive(false);
                }else
                {
                    MirrorState = 1;
                    if (LeftMirror != null) LeftMirror.SetActive(true);
                    if (RightMirror != null) RightMirror.SetActive(true);
                }
            }

            // Send check the axis and key input to the vehicle
            target.throttleInput = throttle;
            // The resolved reverse value goes to the brake input, and the handbrake value is
            // passed through as computed.
            target.brakeInput = reverse;
            target.handbrakeInput = handbrakeInput;

            // Update the reset flag.
            if (m_doReset)
            {
                // Reset runs after the new inputs are written, and the flag is cleared so each key
                // press resets once.
                target.ResetVehicle();
                m_doReset = false;
            }

        }


    }

}

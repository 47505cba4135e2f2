// Stands in for the TeamUtility.IO input manager (InputManager, InputConfiguration, AxisConfiguration,
// InputType, PlayerID): named input configurations whose buttons and axes read the engine's input
// device (UnityEngine.Input) and the values that on-screen controls set by code (SetRemoteButtonValue,
// SetRemoteAxisValue), one current configuration per player.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public enum PlayerID
    {
        One
    }

    public enum InputType
    {
        /// <summary>Reads the device button of the axis's name, or the remote button value.</summary>
        Button,
        /// <summary>Reads the device axis of the axis's name plus the remote axis value.</summary>
        AnalogAxis,
    }

    [Serializable]
    public class AxisConfiguration
    {
        public string name;
        public InputType type;

        // The remote button: a change set by code shows from the next frame on, so a press and a
        // release set together hold the button for one frame.
        [NonSerialized] bool remoteHeld, remoteDown, remoteUp, remoteReleaseNext;
        [NonSerialized] int remoteFrame = -1;
        [NonSerialized] List<bool> remotePending = new List<bool>();
        [NonSerialized] float remoteAxis;

        public void SetRemoteButtonValue(bool down) { SyncRemote(); remotePending.Add(down); }
        public void SetRemoteAxisValue(float value) { remoteAxis = value; }

        void SyncRemote()
        {
            if (remoteFrame == Time.frameCount) return;
            remoteFrame = Time.frameCount;
            remoteDown = remoteUp = false;
            if (remoteReleaseNext) { remoteReleaseNext = false; ApplyRemote(false); }
            foreach (bool down in remotePending)
            {
                if (!down && remoteDown) remoteReleaseNext = true;
                else ApplyRemote(down);
            }
            remotePending.Clear();
        }

        void ApplyRemote(bool down)
        {
            if (down && !remoteHeld) remoteDown = true;
            if (!down && remoteHeld) remoteUp = true;
            remoteHeld = down;
        }

        bool Remote(ref bool state) { SyncRemote(); return state; }

        public bool GetButton() { return type == InputType.Button && (Input.GetButton(name) || Remote(ref remoteHeld)); }
        public bool GetButtonDown() { return type == InputType.Button && (Input.GetButtonDown(name) || Remote(ref remoteDown)); }
        public bool GetButtonUp() { return type == InputType.Button && (Input.GetButtonUp(name) || Remote(ref remoteUp)); }

        /// <summary>A button gives 1 while held, else 0.</summary>
        public float GetAxis()
        {
            if (type == InputType.Button) return GetButton() ? 1 : 0;
            return Mathf.Clamp(Input.GetAxis(name) + remoteAxis, -1, 1);
        }
    }

    [Serializable]
    public class InputConfiguration
    {
        public string name;
        public List<AxisConfiguration> axes = new List<AxisConfiguration>();
    }

    public class InputManager : MonoBehaviour
    {
        public List<InputConfiguration> inputConfigurations = new List<InputConfiguration>();
        /// <summary>Player one's configuration at start; empty takes the first.</summary>
        public string playerOneDefault;
        [SerializeField]
        bool _dontDestroyOnLoad;

        static InputManager _instance;
        readonly InputConfiguration[] _current = new InputConfiguration[4];

        /// <summary>Read in Awake: keeps the manager's object across scene loads.</summary>
        public bool dontDestroyOnLoad
        {
            get { return _dontDestroyOnLoad; }
            set { _dontDestroyOnLoad = value; }
        }

        void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(this);
                return;
            }
            _instance = this;
            if (inputConfigurations.Count > 0)
            {
                _current[0] = string.IsNullOrEmpty(playerOneDefault) ? inputConfigurations[0] : Find(playerOneDefault);
            }
            if (_dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }

        InputConfiguration Find(string name)
        {
            var config = inputConfigurations.Find(c => c.name == name);
            if (config == null) throw new ArgumentException("No input configuration named " + name);
            return config;
        }

        public static InputConfiguration PlayerOneConfiguration { get { return GetInputConfiguration(PlayerID.One); } }

        public static InputConfiguration GetInputConfiguration(PlayerID playerID)
        {
            return _instance._current[(int)playerID];
        }

        public static void SetInputConfiguration(string name, PlayerID playerID)
        {
            _instance._current[(int)playerID] = _instance.Find(name);
        }

        static AxisConfiguration Axis(string name, PlayerID playerID)
        {
            var config = GetInputConfiguration(playerID);
            var axis = config.axes.Find(a => a.name == name);
            if (axis == null) throw new ArgumentException("Input configuration " + config.name + " has no axis named " + name);
            return axis;
        }

        public static bool GetButton(string name, PlayerID playerID = PlayerID.One) { return Axis(name, playerID).GetButton(); }
        public static bool GetButtonDown(string name, PlayerID playerID = PlayerID.One) { return Axis(name, playerID).GetButtonDown(); }
        public static bool GetButtonUp(string name, PlayerID playerID = PlayerID.One) { return Axis(name, playerID).GetButtonUp(); }
        public static float GetAxis(string name, PlayerID playerID = PlayerID.One) { return Axis(name, playerID).GetAxis(); }

        /// <summary>On-screen controls: presses or releases the named button of the player's configuration.</summary>
        public static void SetRemoteButtonValue(string name, bool down, PlayerID playerID = PlayerID.One) { Axis(name, playerID).SetRemoteButtonValue(down); }
        /// <summary>On-screen controls: sets the named axis of the player's configuration.</summary>
        public static void SetRemoteAxisValue(string name, float value, PlayerID playerID = PlayerID.One) { Axis(name, playerID).SetRemoteAxisValue(value); }
    }
}

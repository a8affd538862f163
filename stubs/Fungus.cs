// Stand-in for Fungus, the flowchart library that the game's commands plug into. A small working
// replacement, written from what the three commands and the example call: the flowchart runs its
// commands in order and substitutes its variables, and the say dialog writes text and waits for the
// player's click. The dialog's drawing, fading and voiceover are the engine's part and are not here.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Lists a command in the flowchart editor's menu.
    /// </summary>
    public class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText) { }
    }

    public interface ILocalizable
    {
        string GetStandardText();
        void SetStandardText(string standardText);
        string GetDescription();
        string GetStringId();
    }

    public struct AnimatorData
    {
        public Animator Value;
    }

    public struct StringData
    {
        public string Value;
    }

    public struct FloatData
    {
        public float Value;

        public FloatData(float value)
        {
            Value = value;
        }
    }

    public abstract class Command : MonoBehaviour
    {
        protected internal int itemId = -1;

        public virtual void OnEnter() { }

        public virtual string GetSummary() => "";

        public virtual Color GetButtonColor() => new Color(1, 1, 1, 1);

        public virtual void OnReset() { }

        public virtual void OnStopExecuting() { }

        /// <summary>
        /// Ends this command; the flowchart runs the next one.
        /// </summary>
        public virtual void Continue() => GetFlowchart().Continue(this);

        public virtual Flowchart GetFlowchart() => gameObject.GetComponent<Flowchart>();

        public virtual string GetFlowchartLocalizationId() => GetFlowchart().LocalizationId;
    }

    /// <summary>
    /// Runs the commands on its GameObject one after another.
    /// </summary>
    public class Flowchart : MonoBehaviour
    {
        [SerializeField]
        protected string localizationId = "";

        readonly Dictionary<string, string> stringVariables = new Dictionary<string, string>();
        Command[] commands = new Command[0];
        int activeIndex = -1;

        public string LocalizationId => localizationId;

        /// <summary>
        /// The command that is running, or null when the flowchart has finished or was stopped.
        /// </summary>
        public Command ActiveCommand => activeIndex >= 0 ? commands[activeIndex] : null;

        protected virtual void OnEnable()
        {
            commands = gameObject.GetComponents<Command>();
            for (int i = 0; i < commands.Length; i++)
            {
                commands[i].itemId = i + 1;
            }
        }

        public void SetStringVariable(string key, string value) => stringVariables[key] = value;

        /// <summary>
        /// Replaces each {$Name} by that variable's value; an unknown name is left as it is.
        /// </summary>
        public string SubstituteVariables(string input) =>
            Regex.Replace(input, @"\{\$(\w+)\}", match => stringVariables.TryGetValue(match.Groups[1].Value, out var value) ? value : match.Value);

        public void Execute() => Run(0);

        public void Stop()
        {
            var command = ActiveCommand;
            activeIndex = -1;
            command?.OnStopExecuting();
        }

        public void Reset()
        {
            foreach (var command in commands)
            {
                command.OnReset();
            }
        }

        internal void Continue(Command command)
        {
            if (command == ActiveCommand)
            {
                Run(activeIndex + 1);
            }
        }

        void Run(int index)
        {
            activeIndex = index < commands.Length ? index : -1;
            ActiveCommand?.OnEnter();
        }
    }

    public class Character : MonoBehaviour
    {
        [SerializeField]
        protected string nameText = "";

        [SerializeField]
        protected SayDialog setSayDialog;

        public string NameText => nameText;

        public SayDialog SetSayDialog => setSayDialog;
    }

    /// <summary>
    /// A tag that the say commands replace in their text while it is enabled in the scene.
    /// </summary>
    public class CustomTag : MonoBehaviour
    {
        public static List<CustomTag> activeCustomTags = new List<CustomTag>();

        [SerializeField]
        protected string tagStartSymbol = "";

        [SerializeField]
        protected string tagEndSymbol = "";

        [SerializeField]
        protected string replaceTagStartWith = "";

        [SerializeField]
        protected string replaceTagEndWith = "";

        public string TagStartSymbol => tagStartSymbol;

        public string TagEndSymbol => tagEndSymbol;

        public string ReplaceTagStartWith => replaceTagStartWith;

        public string ReplaceTagEndWith => replaceTagEndWith;

        protected virtual void OnEnable() => activeCustomTags.Add(this);

        protected virtual void OnDisable() => activeCustomTags.Remove(this);
    }

    public class SayDialog : MonoBehaviour
    {
        static readonly List<SayDialog> inScene = new List<SayDialog>();

        Action onComplete;

        public static SayDialog ActiveSayDialog { get; set; }

        public string StoryText { get; private set; } = "";

        public Character SpeakingCharacter { get; private set; }

        public Sprite CharacterImage { get; private set; }

        public bool WaitingForClick => onComplete != null;

        protected virtual void OnEnable() => inScene.Add(this);

        protected virtual void OnDisable() => inScene.Remove(this);

        /// <summary>
        /// The active dialog, else the first enabled one in the scene, which becomes the active one.
        /// </summary>
        public static SayDialog GetSayDialog()
        {
            if (ActiveSayDialog == null && inScene.Count > 0)
            {
                ActiveSayDialog = inScene[0];
            }
            return ActiveSayDialog;
        }

        public virtual void SetActive(bool state) => gameObject.SetActive(state);

        public virtual void SetCharacter(Character character) => SpeakingCharacter = character;

        public virtual void SetCharacterImage(Sprite image) => CharacterImage = image;

        /// <summary>
        /// Writes the text, after the earlier text unless clearPrevious. onComplete is called when the
        /// line is done: at once, or on the player's click when waitForInput.
        /// </summary>
        public virtual void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, AudioClip voiceOverClip, Action onComplete)
        {
            StoryText = clearPrevious ? text : StoryText + text;
            this.onComplete = waitForInput ? onComplete : null;
            if (!waitForInput)
            {
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// The player's click, which ends a line that waits for it.
        /// </summary>
        public virtual void Click()
        {
            var done = onComplete;
            onComplete = null;
            done?.Invoke();
        }

        /// <summary>
        /// Ends the line without calling its onComplete.
        /// </summary>
        public virtual void Stop() => onComplete = null;
    }
}

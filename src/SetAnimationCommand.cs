/*
 * Mirrors a character at once and then, after an optional delay, sets one or two trigger
 * parameters on that character's Animator. OnEnter looks up the Animator, applies the flip,
 * schedules OnWaitComplete with Invoke, and continues the flowchart without waiting for the delay.
 * When OnWaitComplete runs, it maps the chosen enums to trigger names and sets them, setting the
 * mouth trigger only when useMultipleAnimation is on. The editor summary and button colour also
 * reflect that switch.
 */
using UnityEngine;
using Fungus;

/// <summary>
/// ExecuteInEditMode makes OnEnable run in the editor as well, so the Animator is looked up as soon
/// as the component is enabled there.
/// </summary>
[UnityEngine.AddComponentMenu("")]
[UnityEngine.ExecuteInEditMode]
[CommandInfo("RALVENIX", "Set Animation", "Sets a trigger parameter on an Animator component to control a Unity animation edited for using multiple animations at once")]
public class SetAnimationCommand : Command
{
    /// <summary>
    /// Has the same members in the same order as the enum in SayAnimation, but is a separate type,
    /// so values cannot be passed between the two commands without conversion.
    /// </summary>
    public enum PrimaryAnimTypes
    {
        MouthAnger,
        MouthBored,
        MouthDisgust,
        MouthHappiness,
        MouthNone,
        MouthSpeaking,
        MouthSpeakingShort,
        MouthExtraShortSpeaking
    };

    public enum SecondaryAnimTypes
    {
        Anger,
        Arrogance,
        Blushing,
        Bored,
        Confusion,
        Disagree,
        Disgust,
        Embarrassment,
        EyeWink,
        FearWorry,
        Greeting,
        Happiness,
        Idle1,
        Idle2,
        Irritated,
        Laughter,
        Listening,
        Mischief,
        Questioning,
        RaisedEyebrow,
        Sadness,
        Smiling,
        Surprise,
        Talking,
        Victorious,
        Walking,
        PhoneTalking
    };

    [UnityEngine.SerializeField]
    [Tooltip("Character to display")]
    protected Character character;
    /// <summary>
    /// Cached by OnEnable and refreshed by OnEnter. OnWaitComplete reads it later, so it uses
    /// whatever Animator was stored most recently.
    /// </summary>
    AnimatorData _animator;
    StringData _parameterNamePrimary;
    StringData _parameterNameSecondary;

    [Tooltip("Flip character.")]
    [SerializeField]
    protected bool isFlipped = false;

    /// <summary>
    /// When false, only the secondary trigger is set, GetSummary leaves the primary name out, and
    /// the button uses the second colour.
    /// </summary>
    [Tooltip("Check if using multiple animations")]
    [SerializeField]
    protected bool useMultipleAnimation = true;

    [SerializeField]
    [Tooltip("The shape of the easing curve applied to the animation")]
    protected PrimaryAnimTypes primaryAnimation = PrimaryAnimTypes.MouthSpeaking;
    [Tooltip("The shape of the easing curve applied to the animation")]
    [SerializeField]
    protected SecondaryAnimTypes secondaryAnimation = SecondaryAnimTypes.Idle1;
    /// <summary>
    /// The delay in seconds passed to Invoke before the triggers are set. The flip and Continue do
    /// not wait for it.
    /// </summary>
    [Tooltip("Duration to wait for")]
    [SerializeField]
    protected FloatData _duration = new FloatData(0f);

    public virtual bool UseMultipleAnimation
    {
        get
        {
            return useMultipleAnimation;
        }
    }

    public virtual PrimaryAnimTypes PrimaryAnimation
    {
        get
        {
            return primaryAnimation;
        }
    }

    public virtual SecondaryAnimTypes SecondaryAnimation
    {
        get
        {
            return secondaryAnimation;
        }
    }

    /// <summary>
    /// Copies the name of the selected expression into _parameterNameSecondary; each case string
    /// matches the member's identifier. A value with no case leaves the field as it was.
    /// </summary>
    private void GetSecondaryAnimFunction()
    {
        switch (secondaryAnimation)
        {
            case SetAnimationCommand.SecondaryAnimTypes.Anger:
                _parameterNameSecondary.Value = "Anger";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Arrogance:
                _parameterNameSecondary.Value = "Arrogance";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Blushing:
                _parameterNameSecondary.Value = "Blushing";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Bored:
                _parameterNameSecondary.Value = "Bored";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Confusion:
                _parameterNameSecondary.Value = "Confusion";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Disagree:
                _parameterNameSecondary.Value = "Disagree";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Disgust:
                _parameterNameSecondary.Value = "Disgust";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Embarrassment:
                _parameterNameSecondary.Value = "Embarrassment";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.EyeWink:
                _parameterNameSecondary.Value = "EyeWink";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.FearWorry:
                _parameterNameSecondary.Value = "FearWorry";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Greeting:
                _parameterNameSecondary.Value = "Greeting";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Happiness:
                _parameterNameSecondary.Value = "Happiness";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Idle1:
                _parameterNameSecondary.Value = "Idle1";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Idle2:
                _parameterNameSecondary.Value = "Idle2";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Irritated:
                _parameterNameSecondary.Value = "Irritated";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Laughter:
                _parameterNameSecondary.Value = "Laughter";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Listening:
                _parameterNameSecondary.Value = "Listening";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Mischief:
                _parameterNameSecondary.Value = "Mischief";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Questioning:
                _parameterNameSecondary.Value = "Questioning";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.RaisedEyebrow:
                _parameterNameSecondary.Value = "RaisedEyebrow";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Sadness:
                _parameterNameSecondary.Value = "Sadness";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Smiling:
                _parameterNameSecondary.Value = "Smiling";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Surprise:
                _parameterNameSecondary.Value = "Surprise";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Talking:
                _parameterNameSecondary.Value = "Talking";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Victorious:
                _parameterNameSecondary.Value = "Victorious";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.Walking:
                _parameterNameSecondary.Value = "Walking";
                break;
            case SetAnimationCommand.SecondaryAnimTypes.PhoneTalking:
                _parameterNameSecondary.Value = "PhoneTalking";
                break;
        }
    }
    /// <summary>
    /// Works the same way for the mouth state and is only called when useMultipleAnimation is on.
    /// </summary>
    private void GetPrimaryAnimFunction()
    {
        switch (primaryAnimation)
        {
            case SetAnimationCommand.PrimaryAnimTypes.MouthAnger:
                _parameterNamePrimary.Value = "MouthAnger";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthBored:
                _parameterNamePrimary.Value = "MouthBored";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthDisgust:
                _parameterNamePrimary.Value = "MouthDisgust";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthHappiness:
                _parameterNamePrimary.Value = "MouthHappiness";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthNone:
                _parameterNamePrimary.Value = "MouthNone";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthSpeaking:
                _parameterNamePrimary.Value = "MouthSpeaking";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthSpeakingShort:
                _parameterNamePrimary.Value = "MouthSpeakingShort";
                break;
            case SetAnimationCommand.PrimaryAnimTypes.MouthExtraShortSpeaking:
                _parameterNamePrimary.Value = "MouthExtraShortSpeaking";
                break;
        }
    }

    public virtual Character _Character
    {
        get { return character; }
        // A new character takes effect at the next OnEnter, which looks up the Animator again.
        set { this.character = value; }
    }

    /// <summary>
    /// Caches the Animator early, both in play mode and in the editor. OnEnter looks it up again
    /// anyway, so this only matters until the first execution.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (character != null)
        {
            _animator.Value = character.gameObject.GetComponentInChildren<Animator>();
        }
    }

    /// <summary>
    /// Continue is called right after scheduling, so the next command runs while the delay is still
    /// pending. If this command is entered again before the delay ends, a second OnWaitComplete is
    /// queued and both run.
    /// </summary>
    public override void OnEnter()
    {
        if (character != null)
        {
            _animator.Value = character.gameObject.GetComponentInChildren<Animator>();
        }

        // This flip happens at once, not after the delay. It negates the current x scale, so
        // repeated flips toggle the mirroring. With no character there is nothing to flip.
        if (isFlipped == true && character != null)
        {
            character.gameObject.transform.localScale = new Vector3(-character.gameObject.transform.localScale.x, character.gameObject.transform.localScale.y, character.gameObject.transform.localScale.z);
        }

        // Invoke finds the method by its name in this string, so renaming OnWaitComplete without
        // updating the string means the triggers are never set. OnWaitComplete reads the enum
        // fields when the delay ends, not at entry.
        Invoke("OnWaitComplete", _duration.Value);
        Continue();
    }

    /// <summary>
    /// Does nothing when no Animator was found. For example, with useMultipleAnimation on and
    /// MouthHappiness and Greeting selected, it sets the MouthHappiness trigger and then Greeting;
    /// with it off, only Greeting is set.
    /// </summary>
    protected virtual void OnWaitComplete()
    {
        if (_animator.Value != null)
        {
            if (useMultipleAnimation == true)
            {
                GetPrimaryAnimFunction();
                UnityEngine.Debug.Log("PRIMARY ANIMATION" + _parameterNamePrimary.Value);
                _animator.Value.SetTrigger(_parameterNamePrimary.Value);
            }

            GetSecondaryAnimFunction();
            UnityEngine.Debug.Log("SECONDARY ANIMATION" + _parameterNameSecondary.Value);
            _animator.Value.SetTrigger(_parameterNameSecondary.Value);

        }
    }

    /// <summary>
    /// For example, with NameText Narrator and the default enums, it returns "Narrator:
    /// (MouthSpeaking Idle1)" with two spaces after the colon. With useMultipleAnimation off it
    /// returns "Narrator:  ( Idle1)".
    /// </summary>
    public override string GetSummary()
    {
        string namePrefix = "";
        if (character != null)
        {
            namePrefix = character.NameText + ": ";
            if (character.NameText == "")
            {
                namePrefix = character.name + ": ";
            }
        }

        string pAnim = string.Empty;
        if (useMultipleAnimation == true)
        {
            pAnim = primaryAnimation.ToString();
        }

        return namePrefix + " (" + pAnim +  " " + secondaryAnimation.ToString() + ")";
    }

    /// <summary>
    /// Picks one fixed colour for each useMultipleAnimation setting, so the mode can be seen in the
    /// command list.
    /// </summary>
    public override Color GetButtonColor()
    {
        Color32 c = new Color32();
        if (useMultipleAnimation == true)
        {
            c = new Color32(155, 255, 212, 255);
        }
        else
        {
            c = new Color32(235, 244, 88, 255);
        }
        return c;
    }
}

/*
 * Plays frame-by-frame texture animations on a UI element's Image, switching between states on
 * mouse enter and leave. Each instance registers with DialogueUI, whose Update calls UpdateUI to
 * advance one frame per frame_time. When a state's frames run out, HandleTransition picks the next
 * state, and a state with no frames transitions at once. OptionContainer builds on this for
 * dialogue option buttons, playing the finish animation before reporting the click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using System.Linq;

public class UIAnimationElement : IUpdatableUI
{
    internal enum AnimationState { Idle, Initial, Enter, Hover, Exit, Finish }
    private AnimationState current_state = AnimationState.Idle;

    internal Image image;
    /// <summary>
    /// The texture the Image showed at construction, restored whenever the state returns to Idle.
    /// </summary>
    private Texture base_texture;
    internal AnimatedUIData data;

    internal List<Texture> current_animation;
    private int index = 0;

    private float timer = 0f;
    private float frame_time;

    // should maybe be a delegate above if i want to preserve this class
    private Action OnFinishComplete;

    public void SetFPS(int _fps)
    {
        // Example: 4 fps gives 0.25 seconds per frame; zero or negative rates fall back to 0.25.
        frame_time = _fps > 0 ? 1f / _fps : 0.25f;
    }


    internal bool HasAnimation(List<Texture> _animation) => _animation != null && _animation.Count > 0;

    public UIAnimationElement(VisualElement _element, AnimatedUIData _data)
    {
        this.data = _data;
        image = _element.Q<Image>();
        base_texture = image.image;

        SetFPS(data.fps);

        _element.RegisterCallback<MouseEnterEvent>((_) => SetState(AnimationState.Enter));
        _element.RegisterCallback<MouseLeaveEvent>((_) => SetState(AnimationState.Exit));

        // Requires DialogueUI.instance to exist before any element is built.
        DialogueUI.instance.Register(this);
    }

    internal void SetState(AnimationState _state)
    {
        if (_state == current_state) { return; }

        // cant reenter from finish state without setting back to hover
        if (current_state == AnimationState.Finish && _state != AnimationState.Idle) { return; }

        current_state = _state;
        index = 0;
        timer = 0f;


        if (_state == AnimationState.Idle)
        {
            image.image = base_texture;
            current_animation = null;
            return;
        }

        // A null enter list falls back to the hover frames; an empty one does not, and it is
        // treated as missing below.
        current_animation = _state switch
        {
            AnimationState.Initial => data.initial_animation,
            AnimationState.Enter => data.enter_animation ?? data.hover_animation,
            AnimationState.Hover => data.hover_animation,
            AnimationState.Exit => data.exit_animation,
            AnimationState.Finish => data.finish_animation,

            _ => null
        };

        if (!HasAnimation(current_animation) && _state != AnimationState.Idle)
        {
            HandleTransition();
            return;
        }


        // The first frame shows immediately, so UpdateUI continues from index 1.
        image.image = current_animation[index++];
    }

    public void PlayInitial() => SetState(AnimationState.Initial);

    public void PlayFinish(Action _callback)
    {
        if (!HasAnimation(data.finish_animation)) { _callback?.Invoke(); return; }

        OnFinishComplete = _callback;
        SetState(AnimationState.Finish);
    }

    private void HandleTransition()
    {
        switch (current_state)
        {
            case AnimationState.Initial: { SetState(AnimationState.Idle); break; }
            case AnimationState.Enter: { SetState(AnimationState.Hover); break; }
            // Hover loops: resetting the index makes the next tick show frame 0 again.
            case AnimationState.Hover: { index = 0; break; }
            case AnimationState.Exit: { SetState(AnimationState.Idle); break; }
            case AnimationState.Finish:
                {
                    // The callback runs before the reset to Idle and is cleared afterwards, so it
                    // fires once.
                    OnFinishComplete?.Invoke();
                    OnFinishComplete = null;
                    SetState(AnimationState.Idle);
                    break;
                }
        }
    }


    public void UpdateUI()
    {
        if (!HasAnimation(current_animation)) { return; }

        this.timer += Time.deltaTime;

        if (timer < frame_time) { return; }

        // Subtracting keeps the leftover time; only one frame advances per call, even if several
        // frame times have passed.
        timer -= frame_time;

        // Example at 4 fps with three frames: the frames show at 0, 0.25 and 0.5 seconds, and the
        // transition happens at 0.75.
        if (index >= current_animation.Count)
        {
            HandleTransition();
            return;
        }

        image.image = current_animation[index++];

    }
}


public class OptionContainer : UIAnimationElement
{

    public OptionContainer(VisualElement _element, AnimatedUIData _data, string _option_text, Action _selection_callback) : base(_element, _data)
    {
        Button btn = _element.Q<Button>();
        btn.clicked += () =>
        {
            // Disabling the button blocks repeat clicks while the finish animation plays, and the
            // selection is reported only when that animation ends.
            btn.SetEnabled(false);
            PlayFinish(() => _selection_callback?.Invoke());
        };


        var option_label = _element.Q<Label>("OptionLabel");
        option_label.text = _option_text;

        PlayInitial();
    }
}

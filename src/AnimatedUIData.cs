/*
 * Asset holding the per-state texture frame lists and the frame rate that UIAnimationElement plays
 * on an animated UI element.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimatedUIData", menuName = "UI/AnimatedUIData")]
public class AnimatedUIData : ScriptableObject
{



    public List<Texture> initial_animation;

    public List<Texture> idle_animation;

    public List<Texture> enter_animation;

    public List<Texture> hover_animation;

    public List<Texture> exit_animation;

    public List<Texture> finish_animation;



    public int fps = 4;
}

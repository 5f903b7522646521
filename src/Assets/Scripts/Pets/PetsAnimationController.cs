/*
 * Plays a pet animation chosen by index into a list of clips. It remembers the index and shows
 * playObject only for the animation at index 4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PetsDLC
{
    public class PetsAnimationController : MonoBehaviour
    {
        private const int PLAY_ANIM_INDEX = 4;
        
        [SerializeField] private Animator animator;
        [SerializeField] private List<AnimationClip> animationClips;
        [SerializeField] private GameObject playObject;
        
        public int CurrentAnimIndex { get; private set; }
        
        
        public void PlayAnim(int index)
        {
            // Ignores indices past the end of the list, leaving the current animation and
            // CurrentAnimIndex unchanged.
            if (index >= animationClips.Count)
                return;
            
            CurrentAnimIndex = index;
            // Plays the Animator state by the clip's name, so each state must be named after its
            // clip.
            animator.Play(animationClips[index].name);
            playObject.SetActive(index == PLAY_ANIM_INDEX);
        }
    }

}

/*
 * Holds the sound state for an activity's tool: it looks up the tool's clip groups in ArmsData by
 * name and plays a random clip from the group for entering, acting, finishing or attacking.
 * UpdateAudioData has to run before the play methods, which do nothing while their group is null.
 * Each play method remembers its last clip and skips starting a new one while that clip is still
 * playing, so repeated calls during an animation do not restart the sound.
 */
using Other;
using Survival.Models;
using System.Linq;
using UnityEngine;

namespace Survival.Activities
{
    public class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;

        private ToolsAudio _toolsInAudio;
        private ToolsAudio _toolsActionAudio;
        private ToolsAudio _toolsOutAudio;
        private ToolsAudio _toolsAttack;
        private string _thingName;
        private AudioClip _clipInAudioClip;
        private AudioClip _clipActionAudioClip;
        private AudioClip _clipOutAudioClip;
        private AudioClip _clipAttack;


        public AudioActivity(
            ArmsData armsData,
            AudioPlayer audioPlayer
            )
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }

        #region [Sound]

        /// <summary>
        /// Re-queries only when the name changes, so calling it on every use costs little. The
        /// first matching tool entry is used, and for each audio state the first clip group with
        /// that state; a state without a group becomes null.
        /// </summary>
        protected void UpdateAudioData(string thingName)
        {
            if (_thingName != thingName)
            {
                _thingName = thingName;
                var toolsList = _armsData.List.Where(arm => arm.Name == this._thingName);
                if (toolsList.Count() > 0)
                {
                    var tools = toolsList.First();
                    var allClipsInActionTools = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.InAction);
                    if (allClipsInActionTools.Count() > 0)
                    {
                        _toolsInAudio = allClipsInActionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsInAudio = null;
                    }

                    var allClipsActionTools = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.Action);
                    if (allClipsActionTools.Count() > 0)
                    {
                        _toolsActionAudio = allClipsActionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsActionAudio = null;
                    }

                    var allClipsDoneActionTools = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.DoneOutAction);
                    if (allClipsDoneActionTools.Count() > 0)
                    {
                        _toolsOutAudio = allClipsDoneActionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsOutAudio = null;
                    }


                    var allClipsAttackTools = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.Attack);
                    if (allClipsAttackTools.Count() > 0)
                    {
                        _toolsAttack = allClipsAttackTools.FirstOrDefault();
                    }
                    else { _toolsAttack = null; }
                }
                else
                {
                    // With no tool of this name, the in, action and out groups are cleared so
                    // those play methods stay silent.
                    CleanAudio();
                }
            }

        }

        private void CleanAudio()
        {
            _toolsInAudio = null;
            _toolsActionAudio = null;
            _toolsOutAudio = null;
        }

        protected void PlayRandomInAudio()
        {
            // Compared by clip name with what the player is playing now; a different clip, or
            // nothing playing, lets a new one start.
            if (_clipInAudioClip != null && _audioPlayer.ClipName == _clipInAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsInAudio != null)
            {
                // Integer Random.Range excludes its upper bound, so the index spans 0 to Length -
                // 1; the group must contain at least one clip.
                _clipInAudioClip = _toolsInAudio.Clips[Random.Range(0, _toolsInAudio.Clips.Length)];
                _audioPlayer.Play(_clipInAudioClip);
            }
        }

        protected void PlayRandomActionAudio()
        {
            if (_clipActionAudioClip != null && _audioPlayer.ClipName == _clipActionAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsActionAudio != null)
            {
                _clipActionAudioClip = _toolsActionAudio.Clips[Random.Range(0, _toolsActionAudio.Clips.Length)];
                _audioPlayer.Play(_clipActionAudioClip);
            }
        }


        protected void PlayRandomOutAudio()
        {
            if (_clipOutAudioClip != null && _audioPlayer.ClipName == _clipOutAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsOutAudio != null)
            {
                _clipOutAudioClip = _toolsOutAudio.Clips[Random.Range(0, _toolsOutAudio.Clips.Length)];
                _audioPlayer.Play(_clipOutAudioClip);
            }
        }

        protected void PlayRandomAttack()
        {
            // Same guard and random pick as the other play methods, applied to the attack group.
            if (_clipAttack != null && _audioPlayer.ClipName == _clipAttack.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsAttack != null)
            {
                _clipAttack = _toolsAttack.Clips[Random.Range(0, _toolsAttack.Clips.Length)];
                _audioPlayer.Play(_clipAttack);
            }
        }
        #endregion
    }
}

// Stand-in for UnityEngine's Animation and AudioSource. No art or sound ships: every clip is a
// blank placeholder of one fixed length, and with no sound device AudioSource.Play writes the
// clip's name to the log unless the source is muted.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public const float placeholderLength = 0.5f;

        public float length
        {
            get { return placeholderLength; }
        }
    }

    public sealed class Animation : Behaviour
    {
        private readonly AnimationClip _clip = new AnimationClip { name = "Default" };
        private string _playing;
        private double _end = -1;

        public AnimationClip clip
        {
            get { return _clip; }
        }

        public bool isPlaying
        {
            get { return gameObject.activeInHierarchy && Engine.time < _end - 1e-9; }
        }

        public bool IsPlaying( string name )
        {
            return isPlaying && _playing == name;
        }

        public bool Play( string animation )
        {
            if ( !gameObject.activeInHierarchy )
                return false;
            _playing = animation;
            _end = Engine.time + AnimationClip.placeholderLength;
            return true;
        }

        public AnimationClip GetClip( string name )
        {
            return new AnimationClip { name = name };
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public void Play()
        {
            if ( !mute )
                Debug.Log( "AudioSource.Play: " + ( clip == null ? "Null" : clip.name ) );
        }
    }
}

// Stand-in for DOTween (DG.Tweening): DOLocalMoveX with SetEase, SetSpeedBased and OnComplete.
// As in DOTween, a hidden updater object moves the tweens on the engine's frames, starting on the
// frame after they are made; OnComplete runs once, at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutCubic
    }

    public class Tween
    {
        internal Transform target;
        internal float from, to, duration, elapsed;
        internal bool speedBased, started;
        /// <summary>
        /// Linear is the default here; DOTween gives each tween its default ease, Ease.OutQuad,
        /// unless SetEase is called.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        // Moves on by one frame; true once it has ended.
        internal bool Update( float deltaTime )
        {
            if ( target == null )
                return true;
            if ( !started )
            {
                started = true;
                from = target.localPosition.x;
                if ( speedBased )
                    duration = duration > 0f ? Math.Abs( to - from ) / duration : 0f;
            }
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Math.Min( 1f, elapsed / duration );
            if ( ease == Ease.InOutCubic )
                t = t < 0.5f ? 4f * t * t * t : 1f - ( float ) Math.Pow( -2f * t + 2f, 3 ) / 2f;
            target.localPosition = new Vector3( from + ( to - from ) * t, target.localPosition.y, target.localPosition.z );
            if ( elapsed < duration )
                return false;
            if ( onComplete != null )
                onComplete();
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static DOTweenComponent _updater;

        public static int TotalPlayingTweens()
        {
            return _updater == null ? 0 : _updater.tweens.Count;
        }

        internal static void Add( Tween tween )
        {
            if ( _updater == null )
            {
                GameObject go = new GameObject( "[DOTween]" );
                _updater = go.AddComponent< DOTweenComponent >();
            }
            _updater.tweens.Add( tween );
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal readonly List< Tween > tweens = new List< Tween >();

        private void Update()
        {
            foreach ( Tween tween in tweens.ToArray() )
            {
                if ( tween.Update( Time.deltaTime ) )
                    tweens.Remove( tween );
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX( this Transform target, float endValue, float duration, bool snapping )
        {
            // The snapping argument is ignored here; in DOTween, true makes the tween move by
            // whole units only.
            Tweener tween = new Tweener { target = target, to = endValue, duration = duration };
            DOTween.Add( tween );
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase< T >( this T t, Ease ease ) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetSpeedBased< T >( this T t ) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T OnComplete< T >( this T t, TweenCallback action ) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

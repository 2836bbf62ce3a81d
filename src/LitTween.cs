/*
 * Drives simple time-based animations of transforms, spline paths and UI alpha by stepping Tween
 * objects with frame time. A Tween adds each dt to curTime until it reaches time and then calls
 * onFinish once; subclasses turn curTime/time into an eased value that they write on every Update,
 * and most of them snap the target to its end value on the last step. Runner and ListRunner are
 * components that feed Time.deltaTime into one tween or a list of tweens each frame and can remove
 * themselves when done. Squence chains tweens so each starts only after the one before it
 * finishes. Easing comes from the Ease enum through GetEaseEfF1/GetEaseEfV3, or from a delegate,
 * including one built from an AnimationCurve.
 */
using System.Collections;
using UnityEngine;

class LitTween {
	/// <summary>
	/// Each member selects one interpolation pair in GetEaseEfF1 and GetEaseEfV3; any other value
	/// falls back to the linear pair.
	/// </summary>
	public enum Ease { Linner, EaseIn, EaseOut }
	/// <summary>
	/// Easing delegates take start a, end b and progress t, where t is curTime/time and can pass 1
	/// on the final step when dt overshoots.
	/// </summary>
	public delegate float EaseFun( float a, float b, float t );
	public delegate Vector3 EaseFunV3( Vector3 a, Vector3 b, float t );

	/// <summary>
	/// Component that advances one tween by Time.deltaTime each frame, and does nothing while no
	/// tween is assigned.
	/// </summary>
	public class Runner : MonoBehaviour {
		public LitTween.Tween tw = null;
		private void Update() {
			if ( tw == null ) return;
			tw.Update(Time.deltaTime);
			// Destroy(this) removes only this component, not its GameObject; with
			// isFinishDeleteMyself false the runner stays and keeps calling Update, which a
			// finished tween ignores.
			if ( tw.IsFinish() && isFinishDeleteMyself ) {
				Destroy(this);
			}
		}
		public bool isFinishDeleteMyself = true;
	}
	/// <summary>
	/// Component that advances every tween in its list by the same frame dt, and finishes only once
	/// all of them report IsFinish.
	/// </summary>
	public class ListRunner : MonoBehaviour {
		private void Update() {
			// isFinish starts true and Add does not clear it, so a caller must set isFinish to
			// false after adding tweens or nothing runs; Clear sets it back to true.
			if ( isFinish ) return;
			var bTweenFinish = true;
			var dt = Time.deltaTime;
			// Finished tweens stay in the list and their Update returns at once, so they only feed
			// the all-finished check; an empty list counts as finished on the first frame it runs.
			for ( int i = 0, max = tweenList.Count; i < max; ++i ) {
				var tw = (Tween)tweenList[i];
				tw.Update(dt);
				if ( !tw.IsFinish() ) bTweenFinish = false;
			}
			if ( bTweenFinish ) {
				isFinish = true;
				if ( isFinishDeleteMyself ) {
					Destroy(this);
				}
			}
		}
		private ArrayList tweenList = new ArrayList();
		public bool isFinishDeleteMyself = true;
		public bool isFinish = true;
		public void Add( Tween tw ) { tweenList.Add(tw); }
		public void Remove( Tween tw ) { tweenList.Remove(tw); }
		public void Clear() {
			tweenList.Clear();
			isFinish = true;
		}
	}
	/// <summary>
	/// Attaches a new Runner to obj and hands it tw; the tween is stepped from the runner's next
	/// Update, and the runner removes itself once the tween finishes.
	/// </summary>
	public static Runner AddRunner( GameObject obj, Tween tw ) {
		var ret = obj.AddComponent<Runner>();
		ret.tw = tw;
		return ret;
	}

	// 时间到opFun
	public class Tween {
		public DelegateFunc onFinish;
		/// <summary>
		/// Duration in the same units as dt; curTime counts up from 0, and the tween is finished
		/// once curTime &gt;= time.
		/// </summary>
		protected float time;
		protected float curTime = 0;

		public Tween( float time, DelegateFunc onFinish = null ) {
			this.time = time;
			this.onFinish = onFinish;
			curTime = 0;
		}
		public virtual bool IsFinish() {
			return curTime >= this.time;
		}
		/// <summary>
		/// onFinish fires only on the step where curTime first reaches time: with time 1 and dt
		/// 0.4, curTime goes 0.4, 0.8, 1.2 and the callback runs on the third call. With time 0 or
		/// less the guard returns on the first call, so onFinish never runs.
		/// </summary>
		public virtual void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			if ( curTime >= time && onFinish != null ) onFinish();
		}
	}
	//依序
	public class Squence : Tween {
		public Tween[] seq_tweens;
		/// <summary>
		/// Index of the child tween currently being stepped; only that one receives dt.
		/// </summary>
		int curIndex;
		bool isFinish;
		/// <summary>
		/// The base gets time 0, so curTime and time go unused and completion is tracked by
		/// isFinish instead. A null or empty array is finished at once, and its onFinish never
		/// fires.
		/// </summary>
		public Squence( params Tween[] seq_tweens ) : base( 0, null ) {
			this.seq_tweens = seq_tweens;
			this.isFinish = false;
			this.curIndex = 0;
			if ( seq_tweens == null || seq_tweens.Length == 0 ) isFinish = true;
		}
		public override bool IsFinish() {
			return isFinish;
		}
		public override void Update( float dt ) {
			if ( isFinish ) return;
			// Each call steps only the current child. When that child finishes, the index moves
			// on, but the next child first gets dt on the following call, and dt left past the
			// child's end is not carried over.
			var tw = seq_tweens[curIndex];
			tw.Update(dt);
			if ( tw.IsFinish() ) {
				curIndex += 1;
				// The sequence's own onFinish runs in the same call, right after the last child's
				// own callback.
				if ( seq_tweens.Length <= curIndex ) {
					this.isFinish = true;
					if ( onFinish != null ) onFinish();
				}
			}
		}

	}

	// spline

	// interp
	// Vector3, pos
	// 设定起终点,时间长,线性差值
	public class TweenPostion : Tween {
		/// <summary>
		/// Cached 1/time, so each step turns curTime into 0..1 progress with a multiply; with time
		/// 0 it is infinity, but Update then returns before using it.
		/// </summary>
		float invTime;
		protected Transform transform;
		protected Vector3 startPos, endPos;
		protected EaseFunV3 ease_fun = EfV3_linner;
		public TweenPostion( Transform tr, Vector3 startPos, Vector3 endPos, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, null ) {
			ease_fun = GetEaseEfV3(ease);
			Init(tr, startPos, endPos, onFinish);
		}
		public TweenPostion( Transform tr, Vector3 startPos, Vector3 endPos, float time, EaseFunV3 ease_fun, DelegateFunc onFinish = null )
			: base( time, null ) {
			this.ease_fun = ease_fun;
			Init(tr, startPos, endPos, onFinish);
		}
		private void Init( Transform tr, Vector3 startPos, Vector3 endPos, DelegateFunc onFinish ) {
			invTime = 1.0f/time;
			transform = tr;
			this.startPos = startPos;
			this.endPos = endPos;
			this.onFinish = onFinish;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			// Progress can pass 1 on the last step (time 1, curTime 1.2 gives 1.2), so this eased
			// point may miss the end for one assignment.
			transform.position = ease_fun(startPos, endPos, curTime*invTime);
			if ( curTime >= time ) {
				// Snapping to endPos removes the last sample's miss; easeOut at progress 1.2, for
				// instance, gives only 0.96 of the way.
				transform.position = endPos;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	/// <summary>
	/// Same as TweenPostion but writes localPosition, so start and end are in the parent's space.
	/// </summary>
	public class TweenLocalPostion : Tween {
		float invTime;
		protected Transform transform;
		protected Vector3 startPos, endPos;
		protected EaseFunV3 ease_fun = EfV3_linner;
		public TweenLocalPostion( Transform tr, Vector3 startPos, Vector3 endPos, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, null ) {
			ease_fun = GetEaseEfV3(ease);
			Init(tr, startPos, endPos, onFinish);
		}
		public TweenLocalPostion( Transform tr, Vector3 startPos, Vector3 endPos, float time, EaseFunV3 ease_fun, DelegateFunc onFinish = null )
			: base( time, null ) {
			this.ease_fun = ease_fun;
			Init(tr, startPos, endPos, onFinish);
		}
		private void Init( Transform tr, Vector3 startPos, Vector3 endPos, DelegateFunc onFinish ) {
			invTime = 1.0f/time;
			transform = tr;
			this.startPos = startPos;
			this.endPos = endPos;
			this.onFinish = onFinish;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			transform.localPosition = ease_fun(startPos, endPos, curTime*invTime);
			if ( curTime >= time ) {
				transform.localPosition = endPos;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	// pos, spline
	public class TweenPostionCRSpline : Tween {
		float invTime;
		protected Transform transform;
		protected CatmullRomSpline crspline;
		/// <summary>
		/// When true, the transform also turns to face the direction InterpPosAndDir returns along
		/// with the position.
		/// </summary>
		protected bool isRotate = false;
		protected EaseFun ease_fun = EfF1_linner;
		public TweenPostionCRSpline( Transform tr, bool isRotate, CatmullRomSpline crspline, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(tr, isRotate, crspline);
		}
		public TweenPostionCRSpline( Transform tr, bool isRotate, CatmullRomSpline crspline, float time, LitTween.EaseFun ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(tr, isRotate, crspline);
		}
		private void Init( Transform tr, bool isRotate, CatmullRomSpline crspline ) {
			invTime = 1.0f/time;
			transform = tr;
			this.crspline = crspline;
			this.isRotate = isRotate;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			// The easing remaps progress to the spline parameter u through ease_fun(0, 1, p);
			// easeIn at p 0.5 gives u 0.25.
			var u = ease_fun(0, 1, curTime*invTime);
			if ( isRotate ) {
				Vector3 pos, dir;
				crspline.InterpPosAndDir(u, out pos, out dir);
				transform.position = pos;
				// LookRotation points the forward axis along dir, with world up as the up hint.
				transform.rotation = Quaternion.LookRotation(dir);
			} else {
				transform.position = crspline.Interp(u);
			}
			// There is no end snap here, so the final pose is whatever the last u yields.
			if ( curTime >= time ) {
				if ( onFinish != null ) onFinish();
			}
		}
	}
	/// <summary>
	/// Counterpart of TweenPostionCRSpline for parent space: the spline's output is written to
	/// localPosition.
	/// </summary>
	public class TweenLocalPostionCRSpline : Tween {
		float invTime;
		protected Transform transform;
		protected CatmullRomSpline crspline;
		protected bool isRotate = false;
		protected EaseFun ease_fun = EfF1_linner;
		public TweenLocalPostionCRSpline( Transform tr, bool isRotate, CatmullRomSpline crspline, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(tr, isRotate, crspline);
		}
		public TweenLocalPostionCRSpline( Transform tr, bool isRotate, CatmullRomSpline crspline, float time, LitTween.EaseFun ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(tr, isRotate, crspline);
		}
		private void Init( Transform tr, bool isRotate, CatmullRomSpline crspline ) {
			invTime = 1.0f/time;
			transform = tr;
			this.crspline = crspline;
			this.isRotate = isRotate;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			var u = ease_fun(0, 1, curTime*invTime);
			if ( isRotate ) {
				Vector3 pos, dir;
				crspline.InterpPosAndDir(u, out pos, out dir);
				transform.localPosition = pos;
				// Position and rotation are both set in parent space.
				transform.localRotation = Quaternion.LookRotation(dir);
			} else {
				transform.localPosition = crspline.Interp(u);
			}
			if ( curTime >= time && onFinish != null ) onFinish();
		}
	}
	/// <summary>
	/// Eases localScale between two vectors and sets endScale exactly on the final step.
	/// </summary>
	public class TweenLocalScale : Tween {
		float invTime;
		protected Transform transform;
		protected Vector3 startScale, endScale;
		protected EaseFunV3 ease_fun = EfV3_linner;
		public TweenLocalScale( Transform tr, Vector3 startScale, Vector3 endScale, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfV3(ease);
			Init(tr, startScale, endScale);
		}
		public TweenLocalScale( Transform tr, Vector3 startScale, Vector3 endScale, float time, EaseFunV3 ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(tr, startScale, endScale);
		}
		private void Init( Transform tr, Vector3 startScale, Vector3 endScale ) {
			invTime = 1.0f/time;
			transform = tr;
			this.startScale = startScale;
			this.endScale = endScale;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			transform.localScale = ease_fun(startScale, endScale, curTime*invTime);
			if ( curTime >= time ) {
				transform.localScale = endScale;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	public class TweenRotation : Tween {
		float invTime;
		protected Transform transform;
		protected Quaternion startRot, endRot;
		protected EaseFun ease_fun = EfF1_linner;
		/// <summary>
		/// The startScale and endScale parameters hold the start and end rotations.
		/// </summary>
		public TweenRotation( Transform tr, Quaternion startScale, Quaternion endScale, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(tr, startScale, endScale);
		}
		public TweenRotation( Transform tr, Quaternion startRot, Quaternion endRot, float time, EaseFun ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(tr, startRot, endRot);
		}
		private void Init( Transform tr, Quaternion startRot, Quaternion endRot ) {
			invTime = 1.0f/time;
			transform = tr;
			this.startRot = startRot;
			this.endRot = endRot;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			var u = ease_fun(0, 1, curTime*invTime);
			// Easing acts on the scalar u and Quaternion.Lerp then blends the rotations; Lerp
			// clamps u to [0,1], so an easeIn overshoot on the last step already lands on endRot.
			transform.rotation = Quaternion.Lerp(startRot, endRot, u);
			if ( curTime >= time ) {
				transform.rotation = endRot;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	/// <summary>
	/// Same as TweenRotation but in parent space through localRotation.
	/// </summary>
	public class TweenLocalRotation : Tween {
		float invTime;
		protected Transform transform;
		protected Quaternion startRot, endRot;
		protected EaseFun ease_fun = EfF1_linner;
		public TweenLocalRotation( Transform tr, Quaternion startScale, Quaternion endScale, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(tr, startScale, endScale);
		}
		public TweenLocalRotation( Transform tr, Quaternion startRot, Quaternion endRot, float time, EaseFun ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(tr, startRot, endRot);
		}
		private void Init( Transform tr, Quaternion startRot, Quaternion endRot ) {
			invTime = 1.0f/time;
			transform = tr;
			this.startRot = startRot;
			this.endRot = endRot;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			var u = ease_fun(0, 1, curTime*invTime);
			transform.localRotation = Quaternion.Lerp(startRot, endRot, u);
			if ( curTime >= time ) {
				transform.localRotation = endRot;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	/// <summary>
	/// Fades a UIWidget's alpha with scalar easing, setting endAlpha exactly on the last step.
	/// </summary>
	public class TweenUIWidgetAlpha : Tween {
		float invTime;
		protected UIWidget widget;
		protected float startAlpha=0, endAlpha=0;
		protected EaseFun ease_fun = EfF1_linner;
		public TweenUIWidgetAlpha( UIWidget widget, float startAlpha, float endAlpha, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(widget, startAlpha, endAlpha);
		}
		public TweenUIWidgetAlpha( UIWidget widget, float startAlpha, float endAlpha, float time, EaseFun ease_fun, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			this.ease_fun = ease_fun;
			Init(widget, startAlpha, endAlpha);
		}
		private void Init( UIWidget widget, float startAlpha, float endAlpha ) {
			invTime = 1.0f/time;
			this.widget = widget;
			this.startAlpha = startAlpha;
			this.endAlpha = endAlpha;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			widget.alpha = ease_fun(startAlpha, endAlpha, curTime*invTime);
			if ( curTime >= time ) {
				widget.alpha = endAlpha;
				if ( onFinish != null ) onFinish();
			}
		}
	}
	/// <summary>
	/// Same alpha fade for a UIProgressBar; only the Ease-enum constructor exists, so no custom
	/// EaseFun can be passed.
	/// </summary>
	public class TweenUIProgressBarAlpha : Tween {
		float invTime;
		protected UIProgressBar bar;
		protected float startAlpha=0, endAlpha=0;
		protected EaseFun ease_fun = EfF1_linner;
		public TweenUIProgressBarAlpha( UIProgressBar bar, float startAlpha, float endAlpha, float time, Ease ease = Ease.Linner, DelegateFunc onFinish = null )
			: base( time, onFinish ) {
			ease_fun = GetEaseEfF1(ease);
			Init(bar, startAlpha, endAlpha);
		}
		private void Init( UIProgressBar bar, float startAlpha, float endAlpha ) {
			invTime = 1.0f/time;
			this.bar = bar;
			this.startAlpha = startAlpha;
			this.endAlpha = endAlpha;
		}
		public override void Update( float dt ) {
			if ( curTime >= time ) return;
			curTime += dt;
			bar.alpha = ease_fun(startAlpha, endAlpha, curTime*invTime);
			if ( curTime >= time ) {
				bar.alpha = endAlpha;
				if ( onFinish != null ) onFinish();
			}
		}
	}

	// Easing function
	// http://easings.net/
	static EaseFun GetEaseEfF1( Ease t ) {
		switch ( t ) {
			case Ease.Linner:
				return EfF1_linner;
			case Ease.EaseIn:
				return EfF1_easeIn;
			case Ease.EaseOut:
				return EfF1_easeOut;

		}
		// Reached only for an Ease value outside the three named members, such as a cast integer,
		// which then gets the linear function.
		return EfF1_linner;
	}
	static EaseFunV3 GetEaseEfV3( Ease t ) {
		switch ( t ) {
			case Ease.Linner:
				return EfV3_linner;
			case Ease.EaseIn:
				return EfV3_easeIn;
			case Ease.EaseOut:
				return EfV3_easeOut;
		}
		return EfV3_linner;
	}
	/// <summary>
	/// Gives a at t 0 and b at t 1, moving by equal steps; t 0.5 gives the midpoint.
	/// </summary>
	private static float EfF1_linner( float a, float b, float t ) {
		return a + (b-a)*t;
	}
	/// <summary>
	/// Progress is t squared, so motion starts slow: t 0.5 covers 0.25 of the distance.
	/// </summary>
	private static float EfF1_easeIn( float a, float b, float t ) {
		return a + t*t*(b-a);
	}
	/// <summary>
	/// -t(t-2) equals 2t - t², so t 0.5 covers 0.75 of the distance and the speed drops to zero at
	/// t 1.
	/// </summary>
	private static float EfF1_easeOut( float a, float b, float t ) {
		return a-t*(t-2.0f)*(b-a);
	}
	/// <summary>
	/// The Vector3 versions apply the same three formulas to each component.
	/// </summary>
	private static Vector3 EfV3_linner( Vector3 a, Vector3 b, float t ) {
		return a + (b-a)*t;
	}
	private static Vector3 EfV3_easeIn( Vector3 a, Vector3 b, float t ) {
		return a + t*t*(b-a);
	}
	private static Vector3 EfV3_easeOut( Vector3 a, Vector3 b, float t ) {
		return a-t*(t-2.0f)*(b-a);
	}

	/// <summary>
	/// The returned delegate keeps a reference to aniCurve, so later edits to that same curve
	/// object change the easing.
	/// </summary>
	public static EaseFunV3 CreateEv3CurveFunc( AnimationCurve aniCurve ) {
		return delegate( Vector3 a, Vector3 b, float t ) {
			return Ev3CurveFunc(aniCurve, a, b, t);
		};
	}
	private static Vector3 Ev3CurveFunc( AnimationCurve aniCurve, Vector3 a, Vector3 b, float t ) {
		// The curve's value is used as the blend factor without clamping, so curve values below 0
		// or above 1 move past a or b.
		var u = aniCurve.Evaluate(t);
		return a + (b-a)*u;
	}
}

/*
 * Bridges the Java listener interface in both directions. The invoker class wraps a Java object
 * that implements the interface. Managed calls reach that object through JNI method IDs cached per
 * instance. Its static n_ callbacks take calls coming from Java, find the managed peer and
 * dispatch to it. The implementor class is a Java-visible object whose interface methods each
 * raise a matching EventHandler field, with the stored sender. An invoker holds a global reference
 * to its object's class from construction until Dispose, and its method ID lookups depend on that
 * reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Garvarix.Wrappers {

/// <summary>
/// DoNotGenerateAcw means no Java class is produced for this type; it only wraps Java objects that
/// already implement the interface.
/// </summary>
[global::Android.Runtime.RegisterAttribute ("com/garvarix/wrappers/IronSourceListener", DoNotGenerateAcw=true)]
internal class IIronSourceListenerInvoker : global::Java.Lang.Object, global::Com.Garvarix.Wrappers.IIronSourceListener {
	/// <summary>
	/// Global reference to the runtime class of the wrapped object, taken in the constructor and
	/// released in Dispose. Method IDs are resolved against it, so they come from the concrete
	/// class rather than from the interface.
	/// </summary>
	IntPtr class_ref;

	/// <summary>
	/// JNI handle of the interface class itself, used only by Validate to check an incoming handle
	/// before it is wrapped.
	/// </summary>
	static IntPtr java_class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}
	/// <summary>
	/// The wrapped object's own class, not the interface class, is reported as the threshold.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return class_ref; }
	}
	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}
	/// <summary>
	/// Returns the managed peer for a handle; transfer says whether the caller's reference is
	/// handed over to that peer.
	/// </summary>
	public static global::Com.Garvarix.Wrappers.IIronSourceListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
	{
		return global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (handle, transfer);
	}

	/// <summary>
	/// Runs inside the base-constructor argument, so a handle whose object does not implement the
	/// Java interface throws InvalidCastException before any wrapper state exists. The message
	/// names the object's actual Java class.
	/// </summary>
	static IntPtr Validate (IntPtr handle)
	{
		if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.garvarix.wrappers.IronSourceListener"));
		return handle;
	}

	/// <summary>
	/// Deletes the class global reference once and zeroes the field, so a second Dispose skips the
	/// delete instead of freeing the same reference twice. Base disposal runs last.
	/// </summary>
	protected override void Dispose (bool disposing)
	{
		if (this.class_ref != IntPtr.Zero)
			global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
		this.class_ref = IntPtr.Zero;
		base.Dispose (disposing);
	}

	public IIronSourceListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
		// GetObjectClass yields a local reference. It is promoted to a global one so it outlives
		// the current JNI frame, and the local one is freed at once.
		IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
		this.class_ref = JNIEnv.NewGlobalRef (local_ref);
		JNIEnv.DeleteLocalRef (local_ref);
	}

	/// <summary>
	/// Delegate built on first request and reused afterwards. The handler getters are reached by
	/// name through the Register attribute strings on the interface, not by direct calls.
	/// </summary>
	static Delegate cb_interstitialClosed;
#pragma warning disable 0169
	static Delegate GetInterstitialClosedHandler ()
	{
		if (cb_interstitialClosed == null)
			cb_interstitialClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialClosed);
		return cb_interstitialClosed;
	}

	/// <summary>
	/// Entry point for a call from Java. The handle belongs to the caller's JNI frame, so
	/// DoNotTransfer leaves ownership there while the managed peer is found and its method runs.
	/// </summary>
	static void n_InterstitialClosed (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.InterstitialClosed ();
	}
#pragma warning restore 0169

	/// <summary>
	/// Zero means not yet looked up. The ID is fetched once per invoker with signature ()V (no
	/// arguments, void result) and reused on every later call.
	/// </summary>
	IntPtr id_interstitialClosed;
	public void InterstitialClosed ()
	{
		if (id_interstitialClosed == IntPtr.Zero)
			id_interstitialClosed = JNIEnv.GetMethodID (class_ref, "interstitialClosed", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_interstitialClosed);
	}

	static Delegate cb_interstitialLoadFailed;
#pragma warning disable 0169
	static Delegate GetInterstitialLoadFailedHandler ()
	{
		if (cb_interstitialLoadFailed == null)
			cb_interstitialLoadFailed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialLoadFailed);
		return cb_interstitialLoadFailed;
	}

	static void n_InterstitialLoadFailed (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.InterstitialLoadFailed ();
	}
#pragma warning restore 0169

	IntPtr id_interstitialLoadFailed;
	public void InterstitialLoadFailed ()
	{
		if (id_interstitialLoadFailed == IntPtr.Zero)
			id_interstitialLoadFailed = JNIEnv.GetMethodID (class_ref, "interstitialLoadFailed", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_interstitialLoadFailed);
	}

	static Delegate cb_interstitialLoaded;
#pragma warning disable 0169
	static Delegate GetInterstitialLoadedHandler ()
	{
		if (cb_interstitialLoaded == null)
			cb_interstitialLoaded = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialLoaded);
		return cb_interstitialLoaded;
	}

	static void n_InterstitialLoaded (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.InterstitialLoaded ();
	}
#pragma warning restore 0169

	IntPtr id_interstitialLoaded;
	public void InterstitialLoaded ()
	{
		if (id_interstitialLoaded == IntPtr.Zero)
			id_interstitialLoaded = JNIEnv.GetMethodID (class_ref, "interstitialLoaded", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_interstitialLoaded);
	}

	/// <summary>
	/// The remaining callbacks follow the same pattern: a lazily built static delegate for calls
	/// from Java and a per-instance cached method ID for calls into Java.
	/// </summary>
	static Delegate cb_rewardedVideoAvailable;
#pragma warning disable 0169
	static Delegate GetRewardedVideoAvailableHandler ()
	{
		if (cb_rewardedVideoAvailable == null)
			cb_rewardedVideoAvailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RewardedVideoAvailable);
		return cb_rewardedVideoAvailable;
	}

	static void n_RewardedVideoAvailable (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.RewardedVideoAvailable ();
	}
#pragma warning restore 0169

	IntPtr id_rewardedVideoAvailable;
	public void RewardedVideoAvailable ()
	{
		if (id_rewardedVideoAvailable == IntPtr.Zero)
			id_rewardedVideoAvailable = JNIEnv.GetMethodID (class_ref, "rewardedVideoAvailable", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_rewardedVideoAvailable);
	}

	static Delegate cb_rewardedVideoClosed;
#pragma warning disable 0169
	static Delegate GetRewardedVideoClosedHandler ()
	{
		if (cb_rewardedVideoClosed == null)
			cb_rewardedVideoClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RewardedVideoClosed);
		return cb_rewardedVideoClosed;
	}

	static void n_RewardedVideoClosed (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.RewardedVideoClosed ();
	}
#pragma warning restore 0169

	IntPtr id_rewardedVideoClosed;
	public void RewardedVideoClosed ()
	{
		if (id_rewardedVideoClosed == IntPtr.Zero)
			id_rewardedVideoClosed = JNIEnv.GetMethodID (class_ref, "rewardedVideoClosed", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_rewardedVideoClosed);
	}

	static Delegate cb_rewardedVideoFinished;
#pragma warning disable 0169
	static Delegate GetRewardedVideoFinishedHandler ()
	{
		if (cb_rewardedVideoFinished == null)
			cb_rewardedVideoFinished = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RewardedVideoFinished);
		return cb_rewardedVideoFinished;
	}

	static void n_RewardedVideoFinished (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.RewardedVideoFinished ();
	}
#pragma warning restore 0169

	IntPtr id_rewardedVideoFinished;
	public void RewardedVideoFinished ()
	{
		if (id_rewardedVideoFinished == IntPtr.Zero)
			id_rewardedVideoFinished = JNIEnv.GetMethodID (class_ref, "rewardedVideoFinished", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_rewardedVideoFinished);
	}

	static Delegate cb_rewardedVideoUnavailable;
#pragma warning disable 0169
	static Delegate GetRewardedVideoUnavailableHandler ()
	{
		if (cb_rewardedVideoUnavailable == null)
			cb_rewardedVideoUnavailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RewardedVideoUnavailable);
		return cb_rewardedVideoUnavailable;
	}

	static void n_RewardedVideoUnavailable (IntPtr jnienv, IntPtr native__this)
	{
		global::Com.Garvarix.Wrappers.IIronSourceListener __this = global::Java.Lang.Object.GetObject<global::Com.Garvarix.Wrappers.IIronSourceListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		__this.RewardedVideoUnavailable ();
	}
#pragma warning restore 0169

	IntPtr id_rewardedVideoUnavailable;
	public void RewardedVideoUnavailable ()
	{
		if (id_rewardedVideoUnavailable == IntPtr.Zero)
			id_rewardedVideoUnavailable = JNIEnv.GetMethodID (class_ref, "rewardedVideoUnavailable", "()V");
		JNIEnv.CallVoidMethod  (Handle, id_rewardedVideoUnavailable);
	}

	/// <summary>
	/// Ties this type to the Java interface name; java_class_ref reads the interface's class handle
	/// from it.
	/// </summary>
	internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/garvarix/wrappers/IronSourceListener", typeof (IIronSourceListenerInvoker));
}

/// <summary>
/// Registered under its own Java name, so each instance has a Java object on which Java can call
/// the interface methods.
/// </summary>
[Register ("mono/com/garvarix/wrappers/IronSourceListenerImplementor")]
internal sealed class IIronSourceListenerImplementor : global::Java.Lang.Object, global::Com.Garvarix.Wrappers.IIronSourceListener {
	
	/// <summary>
	/// Passed unchanged as the sender of every event raised below; nothing checks it, so it may be
	/// any object or null.
	/// </summary>
	object sender;
	/// <summary>
	/// One public handler field per callback; a field left null makes its callback do nothing.
	/// </summary>
	public EventHandler InterstitialClosedHandler;

	public EventHandler InterstitialLoadFailedHandler;

	public EventHandler InterstitialLoadedHandler;

	public EventHandler RewardedVideoAvailableHandler;

	public EventHandler RewardedVideoClosedHandler;

	public EventHandler RewardedVideoFinishedHandler;

	public EventHandler RewardedVideoUnavailableHandler;
	/// <summary>
	/// StartCreateInstance creates the Java object for the no-argument signature and hands its
	/// local reference to this wrapper via TransferLocalRef. FinishCreateInstance then runs the
	/// Java constructor, and only after that is the sender stored.
	/// </summary>
	public IIronSourceListenerImplementor (object sender) :
		base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/garvarix/wrappers/IronSourceListenerImplementor", "()V"), 
			JniHandleOwnership.TransferLocalRef)
	{
		global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
		this.sender = sender;
	}
	
	public void InterstitialClosed ()
	{
		// Copying the field into a local before the null test means a handler cleared between the
		// test and the call cannot cause a null invocation. Each raise gets a new EventArgs.
		EventHandler __h = InterstitialClosedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void InterstitialLoadFailed ()
	{
		EventHandler __h = InterstitialLoadFailedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void InterstitialLoaded ()
	{
		EventHandler __h = InterstitialLoadedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void RewardedVideoAvailable ()
	{
		EventHandler __h = RewardedVideoAvailableHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void RewardedVideoClosed ()
	{
		EventHandler __h = RewardedVideoClosedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void RewardedVideoFinished ()
	{
		EventHandler __h = RewardedVideoFinishedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public void RewardedVideoUnavailable ()
	{
		EventHandler __h = RewardedVideoUnavailableHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}
	/// <summary>
	/// True only when all seven handler fields are null, so the instance would raise nothing.
	/// </summary>
	internal static bool __IsEmpty (IIronSourceListenerImplementor value)
	{
		return value.InterstitialClosedHandler == null && value.InterstitialLoadFailedHandler == null && value.InterstitialLoadedHandler == null && value.RewardedVideoAvailableHandler == null && value.RewardedVideoClosedHandler == null && value.RewardedVideoFinishedHandler == null && value.RewardedVideoUnavailableHandler == null;
	}
}
}

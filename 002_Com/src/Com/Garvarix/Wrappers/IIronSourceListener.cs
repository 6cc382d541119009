/*
 * Declares the managed form of the Java listener interface and binds a Java class whose static
 * methods are called through JNI. Each interface method's Register attribute pairs the Java name
 * and ()V signature with a handler getter on the invoker type, which is how calls from Java reach
 * a managed implementation. The wrapper class resolves each static method by a "name.signature"
 * string through its shared _members table. It turns managed strings into temporary Java strings
 * and objects into their handles. Every call returns void.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Garvarix.Wrappers {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.garvarix.wrappers']/interface[@name='IronSourceListener']"
[Register ("com/garvarix/wrappers/IronSourceListener", "", "Com.Garvarix.Wrappers.IIronSourceListenerInvoker")]
	public interface IIronSourceListener : IJavaObject, IDisposable {
		
		/// <summary>
		/// The third argument is a connector: the handler getter's name, then the type and assembly
		/// holding it. These strings must match the invoker's member and type names for calls from
		/// Java to be dispatched.
		/// </summary>
		[Register ("interstitialClosed", "()V", "GetInterstitialClosedHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void InterstitialClosed ();
		
		[Register ("interstitialLoadFailed", "()V", "GetInterstitialLoadFailedHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void InterstitialLoadFailed ();
		
		[Register ("interstitialLoaded", "()V", "GetInterstitialLoadedHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void InterstitialLoaded ();

		
		[Register ("rewardedVideoAvailable", "()V", "GetRewardedVideoAvailableHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void RewardedVideoAvailable ();
		
		[Register ("rewardedVideoClosed", "()V", "GetRewardedVideoClosedHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void RewardedVideoClosed ();
		
		[Register ("rewardedVideoFinished", "()V", "GetRewardedVideoFinishedHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void RewardedVideoFinished ();
		
		[Register ("rewardedVideoUnavailable", "()V", "GetRewardedVideoUnavailableHandler:Com.Garvarix.Wrappers.IIronSourceListenerInvoker, Salad.Advertising.IronSource.Binding")]
		void RewardedVideoUnavailable ();
	}

	/// <summary>
	/// DoNotGenerateAcw: the Java class already exists, so this type only binds to it.
	/// </summary>
	[global::Android.Runtime.Register ("com/garvarix/wrappers/IronSourceWrapper", DoNotGenerateAcw=true)]
	public class IronSourceWrapper : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the Java class, read from _members; ThresholdClass returns the same
		/// handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes over that
		/// reference.
		/// </summary>
		protected IronSourceWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/constructor[@name='IronSourceWrapper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe IronSourceWrapper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when this peer is created for an existing Java object; in
			// that case no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// The runtime type is passed so that a managed subclass creates an instance of its
				// own Java class rather than this one. SetHandle then gives this object ownership
				// of the local reference, and FinishCreateInstance runs the Java constructor.
				o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='init' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;)V", "")]
		public static unsafe void Init (global::Android.App.Activity p0, string p1)
		{
			// The Java string is a local reference created before the try block, so the finally
			// block always releases it, even when the Java method throws.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The ID joins the method name and JNI signature with a dot; _members uses it to find
			// the static method.
			const string __id = "init.(Landroid/app/Activity;Ljava/lang/String;)V";
			try {
				// Arguments go into a stack array sized to the parameter count, two here, in the
				// order of the JNI signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null activity becomes IntPtr.Zero, which Java receives as null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='loadInterstitial' and count(parameter)=0]"
		[Register ("loadInterstitial", "()V", "")]
		public static unsafe void LoadInterstitial ()
		{
			const string __id = "loadInterstitial.()V";
			try {
				// With no parameters, null is passed instead of an argument array.
				_members.StaticMethods.InvokeVoidMethod (__id, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='onPause' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onPause", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnPause (global::Android.App.Activity p0)
		{
			const string __id = "onPause.(Landroid/app/Activity;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='onResume' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onResume", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnResume (global::Android.App.Activity p0)
		{
			const string __id = "onResume.(Landroid/app/Activity;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='removeListener' and count(parameter)=0]"
		[Register ("removeListener", "()V", "")]
		public static unsafe void RemoveListener ()
		{
			const string __id = "removeListener.()V";
			try {
				_members.StaticMethods.InvokeVoidMethod (__id, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='com.garvarix.wrappers.IronSourceListener']]"
		[Register ("setListener", "(Lcom/garvarix/wrappers/IronSourceListener;)V", "")]
		public static unsafe void SetListener (global::Com.Garvarix.Wrappers.IIronSourceListener p0)
		{
			const string __id = "setListener.(Lcom/garvarix/wrappers/IronSourceListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast to Java.Lang.Object throws InvalidCastException for an implementation
				// not derived from it. A null listener is sent as Java null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='showInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowInterstitial (string p0)
		{
			// Same marshalling as Init: the string's local reference is freed in finally, whether
			// or not the call succeeds.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			const string __id = "showInterstitial.(Ljava/lang/String;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='showRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowRewardedVideo (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			const string __id = "showRewardedVideo.(Ljava/lang/String;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The argument holds the Java string's handle, not the managed string.
				__args [0] = new JniArgumentValue (native_p0);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.garvarix.wrappers']/class[@name='IronSourceWrapper']/method[@name='validateIntegration' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("validateIntegration", "(Landroid/app/Activity;)V", "")]
		public static unsafe void ValidateIntegration (global::Android.App.Activity p0)
		{
			const string __id = "validateIntegration.(Landroid/app/Activity;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// As in OnPause and OnResume, the activity is passed by its handle.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
			}
		}

		/// <summary>
		/// Builds an implementor whose events report this wrapper as their sender.
		/// </summary>
		private global::Com.Garvarix.Wrappers.IIronSourceListenerImplementor __CreateIIronSourceListenerImplementor ()
		{
			return new global::Com.Garvarix.Wrappers.IIronSourceListenerImplementor (this);
		}

		/// <summary>
		/// Class-wide member table keyed by the Java class name; every static call above finds its
		/// method through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/garvarix/wrappers/IronSourceWrapper", typeof (IronSourceWrapper));
	}
}

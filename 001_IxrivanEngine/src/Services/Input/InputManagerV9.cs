/*
 * Tracks connected Android input devices by polling. Each known device id maps to a one-element
 * array holding the time it was last seen, set by GetInputDeviceIds and renewed by every generic
 * motion event. While resumed, a handler message repeats every 3000 ms. Devices silent for longer
 * are looked up again and reported removed if the platform no longer knows them, or otherwise get
 * a fresh timestamp. A motion event from an unknown id reports that device as added. Each
 * notification is posted as a runnable to the listener's handler, using pooled DeviceEvent
 * objects.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Util;
using Android.Views;

using static Ixrivan.Engine.Services.Input.InputManagerCompat;

namespace Ixrivan.Engine.Services.Input
{
  public class InputManagerV9 : IInputManager
  {
    private const string LOG_TAG = "InputManagerV9";

    private const int MESSAGE_TEST_FOR_DISCONNECT = 101;

    private const int ON_DEVICE_ADDED   = 0;
    private const int ON_DEVICE_CHANGED = 1;
    private const int ON_DEVICE_REMOVED = 2;

    /// <summary>
    /// Milliseconds, compared against SystemClock.ElapsedRealtime.
    /// </summary>
    private static long CHECK_ELAPSED_TIME = 3000;

    /// <summary>
    /// A one-element array lets the timestamp be updated in place without putting the entry again.
    /// </summary>
    private SparseArray<long[]> mDevices;
    private Dictionary<IListener, Handler> mListeners;
    private Handler mDefaultHandler;

    public InputManagerV9()
    {
      mDevices = new SparseArray<long[]>();
      mListeners = new Dictionary<IListener, Handler>();
      mDefaultHandler = new PollingMessageHandler(this);
      GetInputDeviceIds();
    }

    private class PollingMessageHandler : Handler
    {
      /// <summary>
      /// A weak reference, so pending messages don't keep the manager alive. Once it is collected,
      /// no new message is sent and polling ends.
      /// </summary>
      private readonly WeakReference<InputManagerV9> mInputManager;

      public PollingMessageHandler(InputManagerV9 im)
      {
        mInputManager = new WeakReference<InputManagerV9>(im);
      }

      public override void HandleMessage(Message msg)
      {
        base.HandleMessage(msg);
        int what = msg.What;

        InputManagerV9 im;

        if (what == MESSAGE_TEST_FOR_DISCONNECT && mInputManager.TryGetTarget(out im))
        {
          long currentElapsedTime = Android.OS.SystemClock.ElapsedRealtime();
          int numDevices = im.mDevices.Size();
          for (int i = 0; i < numDevices; i++)
          {
            long[] test = im.mDevices.ValueAt(i);

            if (test != null && (currentElapsedTime - test[0]) > CHECK_ELAPSED_TIME)
            {
              int key = im.mDevices.KeyAt(i);

              if (InputDevice.GetDevice(key) == null)
              {
                im.NotifyListeners(ON_DEVICE_REMOVED, key);
                im.mDevices.Remove(key);
                numDevices--;
              }
              else
              {
                test[0] = currentElapsedTime;
              }
            }
          }
          // Reschedules itself, which keeps the poll running until OnPause removes the message.
          this.SendEmptyMessageDelayed(MESSAGE_TEST_FOR_DISCONNECT, CHECK_ELAPSED_TIME);
        }
      }
    }

    private class DeviceEvent
    {
      private int mMessageType;
      private int mId;
      private IListener mListener;
      public Java.Lang.Runnable mRunnable;

      /// <summary>
      /// Pool of event objects: one is taken in GetDeviceEvent and pushed back after its callback
      /// runs, so repeated notifications reuse the same objects and runnables.
      /// </summary>
      private static Stack<DeviceEvent> sEventQueue = new Stack<DeviceEvent>();

      private DeviceEvent()
      {
        mRunnable = new Java.Lang.Runnable(_Run);
      }

      static public DeviceEvent GetDeviceEvent(int messageType, int id, IListener listener)
      {
        DeviceEvent retValue = sEventQueue.Count == 0 ?
                                new DeviceEvent() : sEventQueue.Pop();

        retValue.mMessageType = messageType;
        retValue.mId = id;
        retValue.mListener = listener;

        return retValue;
      }

      public void Post(Handler handler)
      {
        handler.Post(mRunnable);
      }

      private void _Run()
      {
        switch (mMessageType)
        {
          case ON_DEVICE_ADDED:
            mListener.OnInputDeviceAdded(mId);
            break;

          case ON_DEVICE_CHANGED:
            mListener.OnInputDeviceChanged(mId);
            break;

          case ON_DEVICE_REMOVED:
            mListener.OnInputDeviceRemoved(mId);
            break;

          default:
            Log.Error(LOG_TAG, "Unknown Message Type");
            break;
        }
        // Returned to the pool only after the listener has been called.
        sEventQueue.Push(this);
      }
    }

    public InputDevice GetInputDevice(int id)
    {
      return InputDevice.GetDevice(id);
    }

    public int[] GetInputDeviceIds()
    {
      //read platform info
      int[] ids = InputDevice.GetDeviceIds();

      long timestamp = SystemClock.ElapsedRealtime();
      foreach (int id in ids)
      {
        long[] test = mDevices.Get(id);

        if (test == null)
        {
          // Only unseen ids are added, and with the current time; known ids keep their timestamps.
          mDevices.Put(id, new long[] { timestamp });
        }
      }

      return ids;
    }

    public void RegisterInputDeviceListener(IListener listener, Handler handler)
    {
      // Removing first makes re-registration replace the handler, where Dictionary.Add would throw
      // on a duplicate key.
      mListeners.Remove(listener);

      if (handler == null)
      {
        // Without a handler, callbacks are posted to the polling handler and run on its looper.
        handler = mDefaultHandler;
      }

      mListeners.Add(listener, handler);
    }

    public void UnregisterInputDeviceListener(IListener listener)
    {
      mListeners.Remove(listener);
    }

    private void NotifyListeners(int why, int deviceId)
    {
      if (mListeners.Count > 0)
      {
        foreach (var entry in mListeners)
        {
          IListener key = entry.Key;
          Handler value = entry.Value;
          DeviceEvent.GetDeviceEvent(why, deviceId, key).Post(value);
        }
      }
    }

    public void OnGenericMotionEvent(MotionEvent @event)
    {
      int id = @event.DeviceId;
      long[] test = mDevices.Get(id);

      if (test == null)
      {
        NotifyListeners(ON_DEVICE_ADDED, id);
        // The placeholder 0 is overwritten with the current time just below.
        test = new long[] { 0 };
        mDevices.Put(id, test);
      }

      long timestamp = SystemClock.ElapsedRealtime();
      test[0] = timestamp;
    }

    private bool _isResumed;
    public void OnPause()
    {
      _isResumed = false;
      // Removing the pending message stops the polling loop until the next resume.
      mDefaultHandler.RemoveMessages(MESSAGE_TEST_FOR_DISCONNECT);
    }

    public void OnResume()
    {
      // Guards against a second resume starting a second, parallel polling loop.
      if (_isResumed)
      {
        return;
      }

      _isResumed = true;
      mDefaultHandler.SendEmptyMessage(MESSAGE_TEST_FOR_DISCONNECT);
    }
  }
}

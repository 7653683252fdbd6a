internal partial class DispatcherTimerTickEventManager : System.Windows.WeakEventManager {
    private DispatcherTimerTickEventManager() {
    }
    public static void AddListener(object source, System.Windows.IWeakEventListener listener) {
        CurrentManager.ProtectedAddListener(source, listener);
    }
    public static void RemoveListener(object source, System.Windows.IWeakEventListener listener) {
        CurrentManager.ProtectedRemoveListener(source, listener);
    }
    /// <summary>
    /// Forwards each Tick to the weak listeners registered for that timer, so the timer holds no
    /// strong reference to them.
    /// </summary>
    protected void OnTick(object sender, System.EventArgs e) {
        DeliverEvent(sender, e);
    }
    /// <summary>
    /// Lazily creates the one manager registered for this type with WPF's WeakEventManager, and
    /// reuses it afterwards. It throws if something of another type is registered under this key.
    /// </summary>
    private static DispatcherTimerTickEventManager ObtainManager() {
        DispatcherTimerTickEventManager manager = null;
        System.Windows.WeakEventManager existing = System.Windows.WeakEventManager.GetCurrentManager(typeof(DispatcherTimerTickEventManager));
        if (existing == null) {
            manager = new DispatcherTimerTickEventManager();
            System.Windows.WeakEventManager.SetCurrentManager(typeof(DispatcherTimerTickEventManager), manager);
        } else {
            manager = (object)existing as DispatcherTimerTickEventManager;
            if (manager == null) {
                throw new System.ArgumentException(StringResources.Get(21890));
            }
        }
        return manager;
    }
    /// <summary>
    /// Every access goes through ObtainManager, so AddListener and RemoveListener always act on the
    /// registered instance.
    /// </summary>
    private static DispatcherTimerTickEventManager CurrentManager {
        get {
            return ObtainManager();
        }
    }
    /// <summary>
    /// WeakEventManager calls this when the first listener for a source is added; the source is
    /// expected to be a DispatcherTimer.
    /// </summary>
    protected override void StartListening(object source) {
        (source as System.Windows.Threading.DispatcherTimer).Tick += new System.EventHandler(OnTick);
    }
    /// <summary>
    /// Unsubscribing works because delegates to the same method on the same instance compare equal.
    /// </summary>
    protected override void StopListening(object source) {
        (source as System.Windows.Threading.DispatcherTimer).Tick -= new System.EventHandler(OnTick);
    }
}

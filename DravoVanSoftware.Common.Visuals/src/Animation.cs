using System; 
using System.ComponentModel; 
using System.Windows.Forms; 
using System.Drawing; 

namespace DravoVanSoftware.Common.Visuals {
  /// <summary>
  /// Control for Animating a set of images.
  /// Image files needed for animation.
  /// </summary>
  public class Animation : UserControl {
    #region Control Inner Variables 
    /// <summary>
    /// Owns the frame timer, so Dispose releases it along with the control.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer frameTimer;
    private int currentFrame;
    #endregion Control Inner Variables 
    
    #region Add / Remove Event Listeners 
    public event System.EventHandler ImagesChanged;
    public event System.EventHandler RunningChanged;
    #endregion Add / Remove Event Listeners 
    
    #region Event Listeners (OnEvt) 
    protected virtual void OnImagesChanged(System.EventArgs e) {
      if (this.ImagesChanged != null) 
        this.ImagesChanged(this, e);
    } 
    protected virtual void OnRunningChanged(System.EventArgs e) {
      if (this.RunningChanged != null){ 
        this.RunningChanged(this, e);
      }
    } 
    #endregion Event Listeners (OnEvt) 
    #region Methods 
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {if (components != null) {
          components.Dispose();}
      }
      base.Dispose( disposing );
    }
    
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.frameTimer = new System.Windows.Forms.Timer(components);
      this.SuspendLayout();
      this.BackColor = System.Drawing.Color.Transparent;
      this.Name = "Animation";
      this.ResumeLayout(false);
      
    } 
    #endregion Component Designer generated code
    #region Constructor 
    /// <summary>
    /// Constructor, inits timer and properties
    /// Sets all styles for flicker free drawing
    /// </summary>
    public Animation() {
  
      // Setup winform properties
      this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      // Double buffering avoids flicker from the Invalidate on every frame.
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

      this.InitializeComponent();
      // Redraw on resize so the frame is re-centred.
      this.ResizeRedraw = true;

      // Init member vars
      this.frameTimer.Tick += new System.EventHandler(this.frameTimer_Tick);
    } 
    #endregion Constructor 
    
    #region Fields 
    /// <summary>
    /// Control where the animation speed in miliseconds
    /// </summary>
    public int FrameSpeedMs {
      get {
        return this.frameTimer.Interval;
      }
      set {
        // A Windows Forms Timer rejects intervals below 1 with ArgumentOutOfRangeException.
        this.frameTimer.Interval = value;
      }
    } 
    /// <summary>
    /// Started/stopped control for animation
    /// </summary>
    public bool Running {
      get {
        return this.frameTimer.Enabled;
      }
    }  
    private Image[] images = new Image[0];
    /// <summary>
    /// Control and indicator of the array of images being animated.
    /// Upon setting of any image array, animation from frame zero
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public Image[] Images {
      get {
        return this.images;
      }
      set {
        if (value == null) {
          // Null is stored as an empty array so the Length checks in OnPaint and the tick handler
          // hold.
          value = new Image[0];
        }
  
        this.images = value;
        // Restarts at the first frame. Running is left unchanged.
        this.currentFrame = 0;
        this.Invalidate();
  
        this.OnImagesChanged(new System.EventArgs());
      }
    } 
    #endregion Fields 
    
    #region Methods (2) 
    // Public Methods (2) 

    /// <summary>
    /// Starts the animation
    /// </summary>
    public void Start() {
      // RunningChanged is raised only when the state actually changes.
      if (!this.Running) {
        this.frameTimer.Enabled = true;
        this.OnRunningChanged(new System.EventArgs());
      }
    } 
    /// <summary>
    /// Stops the animation
    /// </summary>
    public void Stop() {
      if (this.Running) {
        this.frameTimer.Enabled = false;
        this.OnRunningChanged(new System.EventArgs());
      }
    } 
    #endregion Methods 
    #region Event Listeners (1) 
    // Protected Event Listeners (1) 

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint (e);
      // With no images nothing is drawn.
      if ((this.currentFrame >= 0) && (this.currentFrame < this.images.Length)) {
        // The frame is centred. Images larger than the control get negative offsets and are
        // clipped on all sides.
        e.Graphics.DrawImage(this.images[this.currentFrame], (this.Width - this.images[this.currentFrame].Width) / 2,
        (this.Height - this.images[this.currentFrame].Height) / 2);
      }
    } 
    #endregion Event Listeners 
    #region Timer Event Listeners (1) 
    // Private Timer Event Listeners (1) 
    /// <summary>
    /// Update the frame if we're still within frame range
    /// Also handle looping of images if neccesary
    /// </summary>
    private void frameTimer_Tick(object sender, System.EventArgs e) {
      // With an empty array the timer keeps ticking but does nothing.
      if ((this.currentFrame >= 0) && (this.currentFrame < this.images.Length)) {
        this.currentFrame++;
        // Wraps around. For example, 3 images play 0, 1, 2, 0.
        if (this.currentFrame >= this.images.Length) {
  
          this.currentFrame = 0;
        }
  
        this.Invalidate();
      }
    } 
    #endregion Timer Event Listeners 
    
    #endregion Methods 
  } 
  
}

/*
 * Stores each setting in its own private field behind a plain get/set property, with no checks or
 * conversions, so callers fill it one value at a time.
 */
namespace ContourDriver.Entities
{
  public class DeviceConfig
  {
    private Enums.DeviceMode mode;
    /// <summary>
    /// Nothing keeps LowNorm below HighNorm; any pair is stored as given.
    /// </summary>
    private int lowNorm;
    private int highNorm;
    private string prefix;
    private string serial;
    private System.DateTime dateTime;
    private int resultsCount;
    private string usbDevicePath;
    private bool lightOn;
    private bool twentyFourHourTime;
    private bool soundOn;
    private int preMealLowNorm;
    private int preMealHighNorm;
    private int postMealLowNorm;
    private int postMealHighNorm;
    private int normMinLimit;
    private int normMaxLimit;
    private Enums.UnitsMode unitsMode;
    public Enums.DeviceMode Mode
    {
      get => this.mode;
      set => this.mode = value;
    }
    public int LowNorm
    {
      get => this.lowNorm;
      set => this.lowNorm = value;
    }
    public int HighNorm
    {
      get => this.highNorm;
      set => this.highNorm = value;
    }
    public string Prefix
    {
      get => this.prefix;
      set => this.prefix = value;
    }
    public string Serial
    {
      get => this.serial;
      set => this.serial = value;
    }
    public System.DateTime DateTime
    {
      get => this.dateTime;
      set => this.dateTime = value;
    }
    public int ResultsCount
    {
      get => this.resultsCount;
      set => this.resultsCount = value;
    }
    public string UsbDevicePath
    {
      get => this.usbDevicePath;
      set => this.usbDevicePath = value;
    }
    public bool LightOn
    {
      get => this.lightOn;
      set => this.lightOn = value;
    }
    public bool TwentyFourHourTime
    {
      get => this.twentyFourHourTime;
      set => this.twentyFourHourTime = value;
    }
    public bool SoundOn
    {
      get => this.soundOn;
      set => this.soundOn = value;
    }
    public int PreMealLowNorm
    {
      get => this.preMealLowNorm;
      set => this.preMealLowNorm = value;
    }
    public int PreMealHighNorm
    {
      get => this.preMealHighNorm;
      set => this.preMealHighNorm = value;
    }
    public int PostMealLowNorm
    {
      get => this.postMealLowNorm;
      set => this.postMealLowNorm = value;
    }
    public int PostMealHighNorm
    {
      get => this.postMealHighNorm;
      set => this.postMealHighNorm = value;
    }
    public int NormMinLimit
    {
      get => this.normMinLimit;
      set => this.normMinLimit = value;
    }
    public int NormMaxLimit
    {
      get => this.normMaxLimit;
      set => this.normMaxLimit = value;
    }
    public Enums.UnitsMode UnitsMode
    {
      get => this.unitsMode;
      set => this.unitsMode = value;
    }
    /// <summary>
    /// Until set, the limits and ResultsCount stay zero, Prefix and Serial stay null, and DateTime
    /// stays at DateTime.MinValue.
    /// </summary>
    public DeviceConfig()
    {
    }
  }
}

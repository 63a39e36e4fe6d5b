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
    /// <summary>
    /// Until set, the limits and ResultsCount stay zero, Prefix and Serial stay null, and DateTime
    /// stays at DateTime.MinValue.
    /// </summary>
    public DeviceConfig()
    {
    }
  }
}

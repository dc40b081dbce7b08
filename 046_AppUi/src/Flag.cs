/*
 * Holds a key/value pair of strings and is copied by value because it is a struct.
 */
namespace App.Ui
{
  public struct Flag
  {
    private string key;

    private string value;

    public Flag(string key, string value)
    {
      // A struct constructor must assign every field before it may call property setters, and
      // zeroing this first meets that rule.
      this = default(Flag);
      Key = key;
      Value = value;
    }

    public string Key
    {
      get => key;
      set => key = value;
    }

    public string Value
    {
      get => this.value;
      set => this.value = value;
    }
  }
}

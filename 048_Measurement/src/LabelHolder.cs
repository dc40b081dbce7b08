/*
 * Wraps one string label; the label and the constructor are internal to the assembly.
 */
namespace Measurement {
  public class LabelHolder {
    #region Properties

    internal string Label { get; set; }

    #endregion Properties

    #region Constructors

    internal LabelHolder(string label) {
      Label = label;
    }

    #endregion Constructors
  }
}

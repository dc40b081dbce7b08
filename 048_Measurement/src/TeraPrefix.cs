/*
 * A prefix with symbol T and a base factor of 1e12.
 */
using System;

namespace Measurement {
  public class TeraPrefix : UnitPrefix {
    protected override double ToBaseFactor => 1e12;
    internal override String PrefixSymbol => "T";
  }
}

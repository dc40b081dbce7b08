using System;

namespace Geometry
{
    /// <summary>
    ///  Value object class which encapsulates an angle and can provide both degrees and radians.
    /// </summary>
    public class Angle2
    {
        private bool clamped;
        private double cos;
        private double degrees;
        private double radians;
        private double sin;
        private bool isEmpty;

        /// <summary>Holds static orientation object with angle set to 0.</summary>
        private static Angle2 zero;
        /// <summary>Holds static orientation object with angle set to 90.</summary>
        private static Angle2 rightAngle;
        /// <summary>Holds static orientation object with angle set to 180.</summary>
        private static Angle2 straightAngle;

        /// <summary>
        /// Zero, RightAngle and StraightAngle hand out copies of these instances, so a caller that
        /// changes the angle it got changes no other caller's.
        /// </summary>
        static Angle2()
        {
            Zero = new Angle2(0);
            RightAngle = new Angle2(90);
            StraightAngle = new Angle2(180);
        }

        /// <summary>
        ///     Create an instance of Angle with value angle zero.
        /// </summary>
        public Angle2() : this(0) { }

        /// <summary>
        ///     Create an instance of Angle with angle value in degrees.
        /// </summary>
        /// <param name="degrees"> An angle in degrees. </param>
        public Angle2(double degrees) { IsEmpty = true; Degrees = degrees; }

        /// <summary>
        ///     Create an instance of Angle with value in degrees and option to clamp it from -180 to 180
        ///        or  0-360, degrees if clamped is false or true respectively.
        /// </summary>
        /// <param name="degrees">  Angle in degrees. </param>
        /// <param name="clamped"> Option to clamp degrees between 0-360. </param>
        public Angle2(double degrees, bool clamped) : this(degrees) { Clamped = clamped; }

        /// <summary>
        ///     Create an instance of Angle with value angle zero and the option to clamp it between 0-360.
        /// </summary>
        /// <param name="clamped"> Option to clamp the angle between 0-360. </param>
        public Angle2(bool clamped) : this() { Clamped = clamped; }

        /// <summary>
        ///     Create an instance of Angle from a direction given as its y part, then its x part
        ///        (callers pass (dy, dx)). The resulting angle is not clamped.
        /// </summary>
        /// <param name="cos"> The y part of the direction. </param>
        /// <param name="sin"> The x part of the direction. </param>
        /// <example>
        /// <code>
        /// double s = Math.Sqrt(3.0);
        /// var a = new Angle2(s/2, 1.0/2.0);
        /// double angle = a.Degrees;  // angle is approximately 60 degrees
        /// double cos   = a.Cosine;  // cos is approximately 1.0/2.0
        /// double sin   = a.Sine;  // sin is approximately sqrt(3.0)/2.0
        /// </code>
        /// </example>
        public Angle2(double cos, double sin)
        {
            // IsEmpty is set first so the Radians setter takes its full path even when the result
            // equals the default 0 field. That path fills degrees and resets the caches.
            IsEmpty = true;
            // PositiveAngle takes the x part first.
            Radians = GeometryMath.PositiveAngle(sin, cos);
        }

        public bool IsEmpty { get { return isEmpty; } set { isEmpty = value; } }
        /// <summary>Gets an angle of 0.</summary>
        public static Angle2 Zero { get { return zero.Copy(); } private set { zero = value; } }

        /// <summary>Gets an angle of 90 degrees.</summary>
        public static Angle2 RightAngle { get { return rightAngle.Copy(); } private set { rightAngle = value; } }

        /// <summary>
        /// string.Format without a provider formats the number in the current culture and shows the
        /// clamped value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}°", Degrees);
        }

        /// <summary>Gets an angle of 180 degrees.</summary>
        public static Angle2 StraightAngle { get { return straightAngle.Copy(); } private set { straightAngle = value; } }

        /// <summary>
        ///     Gets an equivalent angle but guaranteed to be non-negative.
        /// </summary>
        public Angle2 Abs { get { return new Angle2(Math.Abs(Degrees)); } }

        /// <summary>
        /// Gets an instance which is cos(a) where a is the angle.
        /// </summary>
        public double Cosine { get { if (double.IsNaN(cos)) { cos = Math.Cos(radians); } return cos; } }

        /// <summary>
        ///  Gets or sets the angle value in degrees.
        /// </summary>
        public double Degrees
        {
            get
            {
                // Clamped reads map the stored (-180, 180] range onto [0, 360), so a stored -90
                // reads as 270.
                if (clamped && degrees < 0)
                    return degrees + 360;
                return degrees;
            }
            set
            {
                // IsEmpty forces the first assignment through even when the value equals the field
                // default of 0. Without it, new Angle2(0) would keep sin and cos at 0 instead of
                // NaN, and Cosine would return 0.
                if (IsEmpty || degrees != value)
                {
                    value %= 360;
                    if (value <= -180) value += 360;
                    if (value > 180) value -= 360;
                    // After these steps the stored value lies in (-180, 180]: 540 becomes 180,
                    // -180 becomes 180, and 190 becomes -170. Clamped never changes what is
                    // stored, only what the getters return.
                    degrees = value;
                    radians = degrees * (Math.PI / 180.0);
                    // NaN marks the cached sine and cosine as not yet computed. Every path that
                    // changes the angle must reset both, or Sine and Cosine return values for the
                    // old angle.
                    sin = double.NaN;
                    cos = double.NaN;
                    IsEmpty = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets wether angle is clamped between 0 and 360 or between -180 and 180.
        /// </summary>
        public bool Clamped { get { return clamped; } set { clamped = value; } }

        /// <summary>
        ///     Gets or sets the angle value in radians.
        /// </summary>
        public double Radians
        {
            get
            {
                if (clamped && radians < 0)
                    return radians + 2 * Math.PI;
                return radians;
            }
            set
            {
                if (this.IsEmpty || radians != value)
                {
                    // This shift, modulo and shift back store radians in [-π, π), and -π is then
                    // stored as π, so the range (-π, π] matches the degree range.
                    value += Math.PI;
                    value %= 2 * Math.PI;
                    // In C#, % keeps the sign of the dividend, so a negative remainder needs 2π
                    // added. For example, -3π/2 becomes -π/2 + π, then 3π/2 after this line, then
                    // π/2.
                    if (value < 0) value += 2 * Math.PI;
                    value -= Math.PI;
                    if (value == -Math.PI) value = Math.PI;
                    radians = value;
                    // Degrees is derived here from the normalized radians, so it follows the same
                    // (-π, π] range.
                    degrees = radians * (180 / Math.PI);
                    sin = double.NaN;
                    cos = double.NaN;
                }
                IsEmpty = false;
            }
        }

        /// <summary>
        /// Gets an instance which is sin(a) where a is the angle.
        /// </summary>
        public double Sine { get { if (double.IsNaN(sin)) { sin = Math.Sin(radians); } return sin; } }

        /// <summary>
        ///      a1 divided by a2.
        /// </summary>
        /// <param name="a1"> dividend. </param>
        /// <param name="a2"> divisor. </param>
        /// <returns>
        ///     Quotient of a1/a2 calculation as double.
        /// </returns>
        public static double operator /(Angle2 a1, Angle2 a2)
        {
            // Both operands are read through Degrees, so Clamped affects the quotient. A zero
            // divisor gives infinity or NaN, not an exception.
            return a1.Degrees / a2.Degrees;
        }

        /// <summary>
        ///     Checks if provided arguments are equal.
        /// </summary>
        /// <param name="a1"> First operand. </param>
        /// <param name="a2"> Second operand. </param>
        /// <returns>
        ///     Returns true if the Angles angle and orientation are equal, false otherwiser.
        /// </returns> 
        public static bool operator ==(Angle2 a1, Angle2 a2)
        {
            // The casts to object make these null checks reference comparisons; without them this
            // operator would call itself without end.
            if (a1 == (object)null)
                return a2 == (object)null;
            if(a2 == (object)null)
                return false;
            // Equality uses the Degrees getter, so Clamped matters. A clamped 270 and an unclamped
            // -90 hold the same stored value but compare unequal.
            return a1.Degrees == a2.Degrees;
        }

        /// <summary>
        ///     Checks if provided objects are equal.
        /// </summary>
        /// <param name="obj"> First operand. </param>
        /// <returns>
        ///     Returns true if the Angles angle is equal, false otherwiser.
        /// </returns>
        public override bool Equals(Object obj)
        {
            if (obj == null && this == (Angle2)null)
                return true;
            // A null argument or one that is not a Angle2 fails the is test and returns false.
            return obj is Angle2 && this == (Angle2)obj;
        }

        /// <summary>
        ///     Checks whether the it's provided objects are not equal.        
        /// </summary>
        /// <param name="a1"> Value is compared by. </param>      
        /// <param name="a2"> Value that is compared. </param> 
        /// <returns>
        ///     True or fals depending on whether its objects are equal or not.
        /// </returns> 
        public static bool operator !=(Angle2 a1, Angle2 a2)
        {
            return !(a1 == a2);
        }

        /// <summary>
        ///      Checks if first Angle value is greater that second.
        /// </summary>
        /// <param name="a1"> First operand. </param>
        /// <param name="a2"> Second operand. </param>
        /// <returns>
        ///     boolean, if a1 is greater than a2.
        /// </returns>  
        public static bool operator >(Angle2 a1, Angle2 a2)
        {
            // A null operand throws NullReferenceException. Order is judged in each operand's
            // display range: clamped 270 is greater than 90, but unclamped -90 is less.
            return a1.Degrees > a2.Degrees;
        }

        /// <summary>
        ///      Checks if first Angle value is less that second.
        /// </summary>
        /// <param name="a1"> First operand. </param>
        /// <param name="a2"> Second operand. </param>
        /// <returns>
        ///     boolean, if a1 is less than a2.
        /// </returns>
        public static bool operator <(Angle2 a1, Angle2 a2)
        {
            return a1.Degrees < a2.Degrees;
        }

        /// <summary>
        ///     Checks whether the first angle value is greater or equal than second operand.
        /// </summary>
        /// <param name="a1"> First operand. </param>
        /// <param name="a2"> Second operand. </param>
        /// <returns>
        ///     boolean, if a1 is greater or equal than a2.
        /// </returns>
        public static bool operator >=(Angle2 a1, Angle2 a2)
        {
            return a1.Degrees >= a2.Degrees;
        }

        /// <summary>
        ///     Checks whether the first angle value is less or equal than second operand.
        /// </summary>
        /// <param name="a1"> First operand. </param>
        /// <param name="a2"> Second operand. </param>
        /// <returns>
        ///     boolean, if a1 is less or equal than a2.
        /// </returns>
        public static bool operator <=(Angle2 a1, Angle2 a2)
        {
            return a1.Degrees <= a2.Degrees;
        }

        /// <summary>
        ///     Gets the hash code for this instance.
        /// </summary>
        /// <returns>
        ///     A hash code for the current Double.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the stored field, which is unaffected by Clamped.
            return degrees.GetHashCode();
        }

        /// <summary>
        /// Reverses the sign of the angle.
        /// </summary>
        public void Negate()
        {
            // A clamped 270 becomes -270 here, which the setter stores as 90.
            Degrees = -Degrees;
        }

        /// <summary>
        ///     Adds an Angle to anothers angle.
        /// </summary>
        /// <param name="other"> Angle we are adding to the current angle. </param>
        public void Add(Angle2 other)
        {
            // The sum is normalized again by the setter. A clamped 350 plus 20 gives 370, which is
            // stored as 10.
            Degrees += other.Degrees;
        }

        /// <summary>
        /// Subtracts an angle from the current angle.
        /// </summary>
        /// <param name="other"> Angle we are subtracting from the current angle. </param>
        public void Subtract(Angle2 other)
        {
            Degrees -= other.Degrees;
        }

        /// <summary>
        /// Multiplies the angle with a provided scalar.
        /// </summary>
        /// <param name="scalar"> Scalar value. </param>
        public void Scale(double scalar)
        {
            Degrees *= scalar;
        }
        
         /// <summary>
        /// Divides the angle on provided scalar value.
        /// </summary>
        /// <param name="scalar"> Scalar value. </param>
        public void Divide(double scalar)
        {
            Degrees /= scalar;
        }

        /// <summary>
        /// Makes the angles value non-negative.
        /// </summary>
        public void MakePositive() {
            // When Clamped is true, Degrees never reads negative, so this does nothing.
            if (Degrees < 0) Degrees = -Degrees;
        }

        /// <summary>
        /// The angle in radians of the vector (x, y), in [0, 2π): (0, 1) gives π/2.
        /// </summary>
        public static Double Atan2(Double x, Double y)
        {
            return GeometryMath.PositiveAngle(x, y);
        }

        /// <summary>
        ///     Clones the current Angle.
        /// </summary>
        /// <returns>
        ///     A new instance of Angle class.
        /// </returns>
        public Angle2 Copy()
        {
            // A clamped value in [0, 360) is passed through the setter, which maps it back to the
            // same stored value before Clamped is copied.
            return new Angle2(this.Degrees, this.Clamped);
        }
    }
}

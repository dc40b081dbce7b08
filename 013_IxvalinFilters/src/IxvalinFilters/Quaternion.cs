using System;

namespace IxvalinFilters
{
  /// <summary>
  ///   A quaternion made of a scalar part and a vector part.
  /// </summary>
  public struct Quaternion
  {
    /// <summary>
    /// The quaternion is immutable: every operation returns a new instance and leaves its operands
    /// unchanged.
    /// </summary>
    private readonly double _scalar;
    private readonly Vector3 _vector;

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// <param name="source">
    ///   The source quaternion that can be used for copying. 
    /// </param>
    public Quaternion( Quaternion source )
    {
      // This copies both parts, so the result equals the source field by field.
      _scalar = source._scalar;
      _vector = source._vector;
    }

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// <param name="scalar">
    ///   The scalar part. 
    /// </param>
    /// <param name="x">
    ///   The X component of the vector part. 
    /// </param>
    /// <param name="y">
    ///   The Y component of the vector part. 
    /// </param>
    /// <param name="z">
    ///   The Z component of the vector part. 
    /// </param>
    public Quaternion( double scalar, double x, double y, double z )
    {
      _scalar = scalar;
      _vector = new Vector3( x, y, z );
    }

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// <param name="scalar">
    ///   The scalar part. 
    /// </param>
    /// <param name="vector">
    ///   The vector part. 
    /// </param>
    public Quaternion( double scalar, Vector3 vector )
    {
      _scalar = scalar;
      _vector = vector;
    }

    /// <summary>
    ///   Gets the scalar part of the quaternion.
    /// </summary>
    public double Scalar => _scalar;

    /// <summary>
    ///   Gets a quaternion with a replaced scalar part.
    /// </summary>
    /// <param name="newScalar">
    ///   The new scalar part.
    /// </param>
    /// <returns>
    ///   A quaternion with the new scalar part and the current vector part.
    /// </returns>
    public Quaternion WithScalar( double newScalar ) => new Quaternion( newScalar, _vector );

    /// <summary>
    ///   Gets the vector part of the quaternion.
    /// </summary>
    public Vector3 Vector => _vector;

    /// <summary>
    ///   Gets a quaternion with a replaced vector part.
    /// </summary>
    /// <param name="newVector">
    ///   The new vector part.
    /// </param>
    /// <returns>
    ///   A quaternion with the current scalar part and the new vector part.
    /// </returns>
    public Quaternion WithVector( Vector3 newVector ) => new Quaternion( _scalar, newVector );

    /// <summary>
    ///    Creates a zero quaternion.
    /// </summary>
    /// <returns>
    ///   Returns a zero quaternion.
    /// </returns>
    public static Quaternion Zero() => new Quaternion( 0, 0, 0, 0 );

    /// <summary>
    ///    Creates an identity quaternion.
    /// </summary>
    /// <returns>
    ///   Returns an identity quaternion.
    /// </returns>
    public static Quaternion Identity() => new Quaternion( 1, 0, 0, 0 );

    /// <summary>
    ///   Calculates the norm of the quaternion.
    /// </summary>
    /// <returns>
    ///   Returns the norm.
    /// </returns>
    public double Norm() => Math.Sqrt( _scalar * _scalar + _vector.SqrMagnitude );

    /// <summary>
    ///  Normalizes a quaternion.
    /// </summary>
    /// <returns>Returns normalized quaternion.</returns>
    public Quaternion Normalized()
    {
      // A zero quaternion has norm 0, so the divisions below produce NaN or infinite components
      // instead of throwing.
      double length = Norm();
      // The vector part is scaled by the reciprocal because Vector3 is only shown multiplied by a
      // double, never divided.
      return new Quaternion( _scalar / length, _vector * ( 1 / length ) );
    }

    /// <summary>
    ///   Sums two quaternions together.
    /// </summary>
    /// <param name="op1">
    ///   First operand.
    /// </param>
    /// <param name="op2">
    ///   Second operand.
    /// </param>
    /// <returns>
    ///   Result of summation.
    /// </returns>
    public static Quaternion operator +( Quaternion op1, Quaternion op2 ) => new Quaternion( op1._scalar + op2._scalar, op1._vector + op2._vector );

    /// <summary>
    /// Subtracts one from the other.
    /// </summary>
    /// <param name="op1">
    ///   First operand.
    /// </param>
    /// <param name="op2">
    ///   Second operand.
    /// </param>
    /// <returns>
    /// Difference of two quaternions.
    /// </returns>
    public static Quaternion operator -( Quaternion op1, Quaternion op2 ) => new Quaternion( op1._scalar - op2._scalar, op1._vector - op2._vector );

    /// <summary>
    ///   Negates a quaternion.
    /// </summary>
    /// <param name="op">
    ///   Value to negate.
    /// </param>
    /// <returns>
    ///   Negated quaternion.
    /// </returns>
    public static Quaternion operator -( Quaternion op ) => new Quaternion( -op._scalar, -op._vector );

    /// <summary>
    ///   Multiplies two quaternions together.
    /// </summary>
    /// <param name="op1">
    ///   First operand.
    /// </param>
    /// <param name="op2">
    ///   Second operand.
    /// </param>
    /// <returns>
    ///   Product of two quaternions.
    /// </returns>
    public static Quaternion operator *( Quaternion op1, Quaternion op2 ) => new Quaternion( op1._scalar * op2._scalar - op1._vector * op2._vector,
      op1._scalar * op2._vector + op1._vector * op2._scalar + op1._vector.Cross( op2._vector ) );

    /// <summary>
    ///   Multiplies a quaternion by a double.
    /// </summary>
    /// <param name="op1">
    ///   First operand.
    /// </param>
    /// <param name="op2">
    ///   Second operand.
    /// </param>
    /// <returns>
    ///   Product of a quaternion and a double.
    /// </returns>
    public static Quaternion operator *( Quaternion op1, double op2 ) => new Quaternion( op1._scalar * op2, op1._vector * op2 );

    /// <summary>
    ///   Multiplies a quaternion by a double.
    /// </summary>
    /// <param name="op1">
    ///   First operand.
    /// </param>
    /// <param name="op2">
    ///   Second operand.
    /// </param>
    /// <returns>
    ///   Product of a quaternion and a double.
    /// </returns>
    public static Quaternion operator *( double op1, Quaternion op2 ) => op2 * op1;

    /// <summary>
    ///   Gets the conjugate, i.e. the quaternion with negated vector part.
    /// </summary>
    public Quaternion Conjugate => new Quaternion( _scalar, -_vector );
  }
}

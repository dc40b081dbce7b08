/*
 * Holds a point's X, Y and Z coordinates and an optional label that can only be set through the
 * labelled constructor. Points built from a Vector3 get their axes turned: X takes the negated
 * second component and Y takes the first. ToRotatedVector undoes this turn, while ToVector3D and
 * FromVector3D copy the axes unchanged. Clone, CopyTo, CopyFrom and the arithmetic operators work
 * on the coordinates only, and Load and Save store the three coordinates under the given sign.
 */
using Persistence2;
using s3;
using S4.Core;
using Vector3Double = S4.Core.Point3D;

namespace Geometry
{
  #region Позиция лог. элемента
  /// <summary>Позиция лог. элемента</summary>
  public class Point3D : Persistence2.IPersistable
  {
    //Координаты 
    private double x; //Координата X
    private double y; //Координата Y
    private double z; //Координата Z
    /// <summary>Идентификатор кадра</summary>
    private string label;

    #region Конструкторы
    public Point3D() : this(0, 0, 0)
    {
    }
    /// <summary>
    /// The vector's components are mapped axis-turned: a Vector3 of (1, 2, 3) becomes X = -2, Y =
    /// 1, Z = 3.
    /// </summary>
    public Point3D(Vector3 p) : this(-p[1], p[0], p[2])
    {
    }
    public Point3D(Vector3 p, string f) : this(-p[1], p[0], p[2], f)
    {
    }
    public Point3D(double x, double y, double z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    /// <param name="x">Координата X</param>
    /// <param name="y">Координата Y</param>
    /// <param name="z">Координата Z</param>
    /// <param name="f">Идентификатор кадра</param>
    public Point3D(double x, double y, double z, string f)
      : this(x, y, z)
    {
      // Only this constructor sets Label, so points built any other way keep a null label.
      this.Label = f;
    }
    #endregion

    #region Свойства
    /// <summary>Идентификатор кадра</summary>
    public string Label
    {
      get
      {
        return this.label;
      }
      private set
      {
        this.label = value;
      }
    }
    /// <summary>Координата X</summary>
    public double X
    {
      get
      {
        return this.x;
      }
      set
      {
        this.x = value;
      }
    }

    /// <summary>Координата Y</summary>
    public double Y
    {
      get
      {
        return this.y;
      }
      set
      {
        this.y = value;
      }
    }

    /// <summary>Координата Z</summary>
    public double Z
    {
      get
      {
        return this.z;
      }
      set
      {
        this.z = value;
      }
    }
    #endregion

    #region Методы
    /// <summary>
    /// The copy is built without the label, so its Label is null.
    /// </summary>
    public Point3D Clone()
    {
      return new Point3D(this.x, this.y, this.z);
    }

    /// <summary>
    /// Only the coordinates are written into d, so its label stays as it was.
    /// </summary>
    public void CopyTo(Point3D d)
    {
      d.x = this.x;
      d.y = this.y;
      d.z = this.z;
    }

    public void CopyFrom(Point3D s)
    {
      this.x = s.x;
      this.y = s.y;
      this.z = s.z;
    }

    /// <summary>
    /// This reverses the Vector3 constructor's mapping: the point (-2, 1, 3) gives back (1, 2, 3).
    /// </summary>
    public Vector3 ToRotatedVector()
    {
      return new Vector3(this.y, -this.x, this.z);
    }

    /// <summary>
    /// Unlike ToRotatedVector, the axes are not swapped here, so FromVector3D restores the same
    /// coordinates.
    /// </summary>
    public Vector3Double ToVector3D()
    {
      return new Vector3Double(this.X, this.Y, this.Z);
    }

    /// <summary>Координаты XYZ (для строки состояния)</summary>
    public override string ToString()
    {
      return string.Format("X={0:F2}, Y={1:F2}, Z={2:F2}", this.x, this.y, this.z);
    }

    #region Перегрузка операторов для координат
    /// <summary>Умножение координаты</summary>
    public static Point3D operator *(Point3D p, double f)
    {
      // Every operator result is a new unlabelled point, and the operands are not changed.
      return new Point3D(p.X * f, p.Y * f, p.Z * f);
    }

    /// <summary>Сложение координат</summary>
    public static Point3D operator +(Point3D p1, Point3D p2)
    {
      return new Point3D(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
    }

    /// <summary>Деление координаты</summary>
    public static Point3D operator /(Point3D p, double f)
    {
      // A divisor of zero follows double arithmetic and yields infinity or NaN rather than
      // throwing.
      return new Point3D(p.X / f, p.Y / f, p.Z / f);
    }

    /// <summary>Разность координат</summary>
    public static Point3D operator -(Point3D p1, Point3D p2)
    {
      return new Point3D(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
    }
    #endregion

    /// <summary>Прочитать хеш</summary>
    public void Load(IValueStore hash, string sign)
    {
      // These keys use the same sign and the names X, Y and Z as Save, so the two methods must
      // change together.
      this.X = SettingsExtensions.Read(hash, sign, "X", this.X);
      this.Y = SettingsExtensions.Read(hash, sign, "Y", this.Y);
      this.Z = SettingsExtensions.Read(hash, sign, "Z", this.Z);
    }

    /// <summary>Записать хеш</summary>
    public void Save(IValueStore hash, string sign)
    {
      SettingsExtensions.Write(hash, sign, "X", this.X);
      SettingsExtensions.Write(hash, sign, "Y", this.Y);
      SettingsExtensions.Write(hash, sign, "Z", this.Z);
    }

    public static Point3D FromVector3D(Vector3Double d)
    {
      return new Point3D(d.X, d.Y, d.Z);
    }
    #endregion
  }
  #endregion
}

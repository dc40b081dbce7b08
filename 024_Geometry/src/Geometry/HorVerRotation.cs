using Persistence2;
using System;

namespace Geometry
{
  #region Позиция лог. элемента
  /// <summary>Позиция лог. элемента</summary>
  public class HorVerRotation : Persistence2.IPersistable
  {
    /// <summary>Коэф. преобразования Град -> Рад</summary>
    public const double DegToRad = Math.PI / 180.0;
    /// <summary>Коэф. преобразования Рад -> Град</summary>
    public const double RadToDeg = 180.0 / Math.PI;

    #region Конструкторы
    public HorVerRotation() : this(0, 0, 0)
    {
    }

    public HorVerRotation(double posHor, double posVer, double posRot)
    {
      this.horizontal = new Angle2(posHor);
      this.vertical = new Angle2(posVer);
      this.rotation = new Angle2(posRot);
    }

    /// <summary>
    /// Only the values are taken, so the new object never shares Angle2 instances with the
    /// arguments.
    /// </summary>
    public HorVerRotation(Angle2 posHor, Angle2 posVer, Angle2 posRot)
      : this(posHor.Degrees, posVer.Degrees, posRot.Degrees)
    {
    }
    #endregion

    #region Свойства
    private Angle2 horizontal;
    public Angle2 Horizontal
    {
      get { return this.horizontal; }
      // The setter stores the given reference, so two positions given the same Angle2 share it
      // afterwards.
      set
      {
        if (this.horizontal != value)
        {
          this.horizontal = value;
        }
      }
    }

    private Angle2 rotation;
    private Angle2 vertical;
    public Angle2 Rotation
    {
      get
      {
        return this.rotation;
      }
      set
      {
        if (this.rotation != value)
        {
          this.rotation = value;
        }
      }
    }
    public Angle2 Vertical
    {
      get
      {
        return this.vertical;
      }
      set
      {
        if (this.vertical != value)
        {
          this.vertical = value;
        }
      }
    }
    #endregion

    #region Методы
    public HorVerRotation Clone()
    {
      // This goes through the value constructor, so the copy gets its own Angle2 objects and
      // later edits do not reach the source.
      return new HorVerRotation(this.horizontal, this.vertical, this.rotation);
    }

    public void CopyTo(HorVerRotation p)
    {
      // This writes into the target's existing Angle2 objects instead of replacing them, so each
      // of them must already be set.
      p.Vertical.Degrees = this.Vertical.Degrees;
      p.Rotation.Degrees = this.Rotation.Degrees;
      p.Horizontal.Degrees = this.Horizontal.Degrees;
    }

    public void CopyFrom(HorVerRotation p)
    {
      this.Horizontal.Degrees = p.Horizontal.Degrees;
      this.Vertical.Degrees = p.Vertical.Degrees;
      this.Rotation.Degrees = p.Rotation.Degrees;
    }

    /// <summary>Зеленая строка состояния</summary>
    public override string ToString()
    {
      // Fixed two-decimal output for each of the three measures, in H, V, R order.
      return string.Format("H={0:F2}, V={1:F2}, R={2:F2}", this.Horizontal, this.Vertical, this.Rotation);
    }

    /// <summary>Прочитать хеш</summary>
    public void Load(IValueStore hash, string sign)
    {
      // A key missing from the store leaves the current value in place, because it is passed as
      // the default.
      this.Horizontal.Degrees = hash.GetValue(sign + ".Hor", this.Horizontal.Degrees);
      this.Vertical.Degrees = hash.GetValue(sign + ".Ver", this.Vertical.Degrees);
      this.Rotation.Degrees = hash.GetValue(sign + ".Rot", this.Rotation.Degrees);
    }

    /// <summary>Записать хеш</summary>
    public void Save(IValueStore hash, string sign)
    {
      // Keys are the sign plus ".Hor", ".Ver" or ".Rot", matching the keys read in Load.
      hash.SetValue(sign + ".Hor", this.Horizontal.Degrees);
      hash.SetValue(sign + ".Ver", this.Vertical.Degrees);
      hash.SetValue(sign + ".Rot", this.Rotation.Degrees);
    }
    #endregion
  }
  #endregion
}

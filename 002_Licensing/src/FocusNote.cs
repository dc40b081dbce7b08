/*
 * Holds one limits notice for the focus list: a warning-or-error flag, the canvas item it
 * concerns, and its message text. A notice built from a sound source and a filter condition takes
 * its flag from the condition's IsSpl and its text from BuildMessage. A notice for a shape takes
 * both as given. Heading and SourceText turn the stored flag and item into display text.
 */
using System;

namespace Licensing
{
internal class FocusNote
  {
      private readonly bool isWarning;
      private readonly ICanvasItem item;
      private readonly string message;

      /// <summary>
      /// The source becomes the item, so SourceText shows the source's Label.
      /// </summary>
      public FocusNote(ISoundSourceItem source, FilterCondition condition)
      {
          this.isWarning = condition.IsSpl;
          this.item = source;
          this.message = BuildMessage(condition, source);
      }

      public FocusNote(ShapeBase shape, bool isWarning, string message)
      {
          this.isWarning = isWarning;
          this.item = shape;
          this.message = message;
      }

      public string Heading
        {
          get
          {
              // A false flag gives the error heading and a true flag gives the warning heading.
              if (!IsWarning)
                  return BRASATRA.Focus.Strings.LimitsError;
              return BRASATRA.Focus.Strings.LimitsWarning;
          }
      }

      public bool IsWarning
      {
          get
          {
              return this.isWarning;
          }
      }

      public string SourceText
      {
          get
          {
              // Gives an empty string rather than null when no item was passed in.
              if (this.item != null)
                  return this.item.Label;
              return "";
          }
      }

      public ICanvasItem Item
      {
          get
          {
              return this.item;
          }
      }

      public string Message
      {
          get
          {
              return this.message;
          }
      }

      /// <summary>
      /// Builds the message text for the given condition and sound source.
      /// </summary>
      public static string BuildMessage
          (
              FilterCondition condition,
              ISoundSourceItem source
          )
      {
          // The checks run in a fixed order. The three criteria tested first win even for an IsSpl
          // condition. Any other IsSpl condition returns its own Label before the switch is
          // reached.
          if (condition.Criterium == Slot.NewerVersionRecommended)
              return string.Format
                  (
                      BRASATRA.Focus.Strings.LimitsWarningSoundSourceRecommendsNewerProgramVersion, ActiveRendererProvider.GetRenderer().ProductName);
          if (condition.Criterium == Slot.FilterInStandardMode)
              return BRASATRA.Focus.Strings.LimitsWarningFilterInStandardMode;

          if (condition.Criterium == Slot.PositiveHeadroom)
              return string.Format(BRASATRA.Focus.Strings.LimitsPositiveHeadroom, condition.Value);

          if (condition.IsSpl)
              return condition.Label;

          switch (condition.Criterium)
          {
              case Slot.MaxBoxCountByType:
                  // The text needs the owner's output label, looked up by the condition's
                  // TextValue. If the owner is not a SystemView, the case breaks and the
                  // unknown-error text is returned.
                  SystemView systemView = source.Owner as SystemView;
                  if (systemView != null)
                      return string.Format(BRASATRA.Focus.Strings.LimitsErrorMaxBoxCountByType, systemView.Outputs[condition.TextValue].Label, condition.Value);
                  break;

              case Slot.MaxWeight:
                  // The value goes through ToImperialWeight and is shown with WeightUnit.
                  return string.Format(BRASATRA.Focus.Strings.LimitsErrorMaxWeight, Units2.Units.ToImperialWeight(condition.Value), Units2.Units.WeightUnit);

              case Slot.MaxTiltAngle:
                  return string.Format(BRASATRA.Focus.Strings.LimitsErrorMaxTiltAngle, condition.Value);

              case Slot.MinTiltAngle:
                  return string.Format(BRASATRA.Focus.Strings.LimitsErrorMinTiltAngle, condition.Value);

              // Slot0, Slot1, Slot2 and BelowLowerLimit all share the lower-height message.
              case Slot.Slot0:
              case Slot.Slot1:
              case Slot.Slot2:
              case Slot.BelowLowerLimit:
                  return string.Format(BRASATRA.Focus.Strings.LimitsLowerHeightLimit, FormatHeight(condition));

              case Slot.AboveUpperLimit:
                  return string.Format(BRASATRA.Focus.Strings.LimitsUpperHeightLimit, FormatHeight(condition));
          }

          // Reached by any criterium not handled above, and by MaxBoxCountByType without a
          // SystemView owner.
          return BRASATRA.Focus.Strings.LimitsUnknownError;
      }

      /// <summary>
      /// Formats the height of the condition with its unit.
      /// </summary>
      [Obsolete("This is so we don't need two format strings for height limits. Later all this should be done by the UnitSystemManager.")]
      private static string FormatHeight(FilterCondition condition)
      {
          // Two decimals followed by the unit text. For example, 3.5 after ToImperialLength gives
          // "3.50" and then the unit.
          return string.Format
            (
                "{0:F2} {1}", Units2.Units.ToImperialLength(condition.Value), Units2.Units.LengthSuffix
            );
      }
  }
}

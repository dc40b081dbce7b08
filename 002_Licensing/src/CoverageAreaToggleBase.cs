/*
 * Turns show and hide requests into the holder's flag: Show clears IsEnabled and Hide sets it, and
 * nothing else is stored or checked.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
     internal class CoverageAreaToggleBase : IRefreshable2
     {
          private readonly IFlagHolder< IVoiceHandle> flagHolder;
          public CoverageAreaToggleBase( IFlagHolder< IVoiceHandle> flagHolder){ this.flagHolder = flagHolder;}
          public void Show()
          {
               flagHolder.IsEnabled = false;
          }
          public void Hide()
          {
               flagHolder.IsEnabled = true;
          }
     }
}

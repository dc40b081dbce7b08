/*
 * Wraps another sound source factory and passes on only items whose owner's system data passes the
 * path checker. Both creation paths build the item first and then check it. A rejected item is
 * disposed, valid is set false and null is returned. The two paths differ only in the inner call:
 * one takes a save-file version and the other does not.
 */
using ProcessorArrays;
using Geometry;

namespace Licensing;

internal class LicensedSoundSourceFactory : ISoundSourceCreator
{
    private readonly ISoundSourceFactory soundSourceFactory;
    private readonly IPathChecker licenseValidator;

    public LicensedSoundSourceFactory(ISoundSourceFactory legacySoundSourceFactory, IPathChecker gllLicenseValidator)
    {
        // A null dependency throws here rather than on first use.
        ArgumentGuard.ThrowIfNullNamed(gllLicenseValidator, nameof(gllLicenseValidator));
        ArgumentGuard.ThrowIfNullNamed(legacySoundSourceFactory, nameof(legacySoundSourceFactory));
        soundSourceFactory = legacySoundSourceFactory;
        licenseValidator = gllLicenseValidator;
    }

    public ISoundSourceItem TryCreateSoundSource(IMediaInfo soundSource, IMetrics programVersion, s4sin.SignalBuffer soundSourceGuid, s4sin.SignalBuffer fileGuid, GlobalNetwork initializationValues, IValueHolder3 saveFileVersion, out bool valid)
    {
        // valid is set true up front so the out parameter is assigned on the success path.
        valid = true;

        var soundSource2 = soundSourceFactory.CreateSoundSource(soundSource, programVersion, soundSourceGuid, fileGuid, initializationValues, saveFileVersion);
        if (!licenseValidator.IsValid(soundSource2.Owner.SystemData))
        {
            valid = false;
            // Disposed here because the caller gets null and has no handle with which to release
            // it.
            soundSource2.Dispose();
            return null;
        }

        return soundSource2;
    }

    public ISoundSourceItem TryCreateSource(IMediaInfo soundSource, IMetrics programVersion, s4sin.SignalBuffer soundSourceGuid, s4sin.SignalBuffer fileGuid, GlobalNetwork initializationValues, out bool valid)
    {
        valid = true;

        var soundSource2 = soundSourceFactory.CreateSoundSourceWithoutStyle(soundSource, programVersion, soundSourceGuid, fileGuid, initializationValues);
        if (!licenseValidator.IsValid(soundSource2.Owner.SystemData))
        {
            valid = false;
            soundSource2.Dispose();
            return null;
        }

        return soundSource2;
    }
}

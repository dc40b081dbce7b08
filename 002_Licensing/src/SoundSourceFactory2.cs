/*
 * Builds sound source items from media info. It looks the media up in SystemDefinitionService and
 * derives a License from the found item's source data. It then dispatches on the item's concrete
 * type. Plain items go to the document builder with an EngineHandle, system views go to the sound
 * source builder with a LinearrayBlock, and library items go to a new ExternalSourceAdapter that
 * receives every injected service. Lookup and resolution sit in four protected virtual methods
 * that a subclass can replace. The constructor only stores its dependencies.
 */
using System.ComponentModel.Composition;
using eaba;
using s4fgi;
using FileDialogs;
using ProcessorArrays;
using s4sisigui;
using s4sogll;

namespace Licensing;

[Export]
internal class SoundSourceFactory2 : ISoundSourceFactory
{
    /// <summary>
    /// Created per factory instance rather than injected; it backs both Resolve methods.
    /// </summary>
    private readonly SourceBuilder sourceBuilder = new();
    private readonly BRASATRA.SoundSources.IUndoStack undoStack;
    private readonly IBuilder<IEditableSoundSource, SystemView, LinearrayBlock> soundSourceBuilder;
    private readonly ISoundProjectFactory projectFactory;
    private readonly ISessionFactory3 sessionFactory3;
    private readonly ITransactionFactory transactionFactory;
    private readonly ISessionFactory sessionFactory;
    private readonly IScopeFactory scopeFactory;
    private readonly GuiFramework guiFramework;
    private readonly s4gco.IModalHostControllerFactory definitionRepository2d;
    private readonly IMapColorCalculatorFactory nfcArrayFilterDefinitionRegistry;
    private readonly IMapPositionCalculatorFactory filterDesignerDefinitionRegistry;
    private readonly INodeCalculatorFactory signalAlignmentFilterDefinitionRegistry;
    private readonly ISplineCalculatorFactory iirFilterDefinitionRegistry;
    private readonly IBuilder<IEditableDocument, SystemItemBase, EngineHandle> documentBuilder;
    private readonly IPermissionCheck permissionCheck;
    private FileDialogFactory fileDialogFactory;
    private DialogService dialogService;

    public SoundSourceFactory2(
        BRASATRA.SoundSources.IUndoStack undoStack,
        IBuilder<IEditableSoundSource, SystemView, LinearrayBlock> soundSourceFactory,
        IBuilder<IEditableDocument, SystemItemBase, EngineHandle> soundSourceFactory2D,
        ISoundProjectFactory plotterSwitcher,
        ISessionFactory3 tapering2DBuilder,
        ITransactionFactory asioPluginServiceFactory,
        ISessionFactory aneTransferServiceFactory,
        IScopeFactory scopeServiceFactory,
        GuiFramework loudspeakerDefinitionRepository,
        s4gco.IModalHostControllerFactory loudspeakerDefinitionRepository2d,
        IMapColorCalculatorFactory nfcArrayFilterDefinitionRegistry,
        IMapPositionCalculatorFactory filterDesignerDefinitionRegistry,
        INodeCalculatorFactory signalAlignmentFilterDefinitionRegistry,
        ISplineCalculatorFactory iirFilterDefinitionRegistry,
        IPermissionCheck vasFactory,
        FileDialogFactory gll4GeoLibReaderServiceFactory,
        DialogService gll4GeoLibWriterServiceFactory)
    {
        // Parameters fill fields by type, not by matching names; for example, tapering2DBuilder
        // becomes sessionFactory3 and vasFactory becomes permissionCheck.
        this.fileDialogFactory = gll4GeoLibReaderServiceFactory;
        this.dialogService = gll4GeoLibWriterServiceFactory;
        this.permissionCheck = vasFactory;
        this.documentBuilder = soundSourceFactory2D;
        this.guiFramework = loudspeakerDefinitionRepository;
        this.definitionRepository2d = loudspeakerDefinitionRepository2d;
        this.nfcArrayFilterDefinitionRegistry = nfcArrayFilterDefinitionRegistry;
        this.filterDesignerDefinitionRegistry = filterDesignerDefinitionRegistry;
        this.signalAlignmentFilterDefinitionRegistry = signalAlignmentFilterDefinitionRegistry;
        this.iirFilterDefinitionRegistry = iirFilterDefinitionRegistry;
        this.scopeFactory = scopeServiceFactory;
        this.sessionFactory = aneTransferServiceFactory;
        this.transactionFactory = asioPluginServiceFactory;
        this.sessionFactory3 = tapering2DBuilder;
        this.projectFactory = plotterSwitcher;
        this.undoStack = undoStack;
        this.soundSourceBuilder = soundSourceFactory;
    }

    public ISoundSourceItem CreateSoundSource(IMediaInfo soundSource, IMetrics programVersion, SignalBuffer soundSourceGuid, SignalBuffer fileGuid, GlobalNetwork initializationValues, IValueHolder3 saveFileVersion)
    {
        // The License is derived before any type check, so ToDefinitionKey runs even for library
        // items, whose branch does not use it. A null lookup result fails there before it reaches
        // the final throw.
        SystemItemBase baseSoundSource = FindDefinition(soundSource);
        var soundSourceDllInterface = ToDefinitionKey(baseSoundSource);

        // The type tests run in this order, so an item that matches more than one type takes the
        // first matching branch.
        if (baseSoundSource is PlainSystemItem linearArray)
        {
            // Plain items get an EngineHandle through ResolveArrayDefinition, that is
            // SourceBuilder.CreateLoudspeaker; the save-file version is passed on to the builder.
            var soundSourceDllInterface2 = ResolveArrayDefinition(soundSourceDllInterface);
            return documentBuilder.Build(linearArray, soundSourceDllInterface2, programVersion, soundSourceGuid, fileGuid, initializationValues, saveFileVersion);
        }

        if (baseSoundSource is SystemView systemView)
        {
            // System views get a LinearrayBlock through ResolveSourceDefinition, that is
            // SourceBuilder.CreateLinearray.
            var soundSourceDllInterface3 = ResolveSourceDefinition(soundSourceDllInterface);
            return soundSourceBuilder.Build(systemView, soundSourceDllInterface3, programVersion, soundSourceGuid, fileGuid, initializationValues, saveFileVersion);
        }

        if (baseSoundSource is LibrarySystemItem legacySoundSource)
        {
            // Library items are wrapped directly with the raw item and all injected services; the
            // License computed above is not used.
            return new ExternalSourceAdapter(legacySoundSource, programVersion, soundSourceGuid, fileGuid, initializationValues, saveFileVersion, undoStack, projectFactory, sessionFactory3, transactionFactory, sessionFactory, scopeFactory, guiFramework, definitionRepository2d, nfcArrayFilterDefinitionRegistry, filterDesignerDefinitionRegistry, signalAlignmentFilterDefinitionRegistry, iirFilterDefinitionRegistry, permissionCheck, fileDialogFactory, dialogService);
        }

        // Reached for any other SystemItemBase subtype.
        throw new System.ArgumentException("Unknown implementation of abstract class SystemDefinition.");
    }

    public ISoundSourceItem CreateSoundSourceWithoutStyle(IMediaInfo soundSource, IMetrics programVersion, SignalBuffer soundSourceGuid, SignalBuffer fileGuid, GlobalNetwork initializationValues)
    {
        // Skips both the type dispatch and the License resolution. The found item is cast with as,
        // so anything other than a PlainSystemItem reaches BoxArrayModel as null.
        return new BoxArrayModel(FindDefinition(soundSource) as PlainSystemItem, programVersion, soundSourceGuid, fileGuid, initializationValues, transactionFactory);
    }

    /// <summary>
    /// Override point for turning a License into the block that system views are built with.
    /// </summary>
    protected virtual LinearrayBlock ResolveSourceDefinition(License systemDefinition)
    {
        return sourceBuilder.CreateLinearray(systemDefinition);
    }

    protected virtual EngineHandle ResolveArrayDefinition(License systemDefinition)
    {
        return sourceBuilder.CreateLoudspeaker(systemDefinition);
    }

    /// <summary>
    /// Reads the License from the item's Source.Data, the same call DefinitionResolver makes.
    /// </summary>
    protected virtual License ToDefinitionKey(SystemItemBase systemItem)
    {
        return SystemDefinitionService.GetOrParseDefinition(systemItem.Source.Data);
    }

    /// <summary>
    /// Override point for lookup; its result feeds both creation methods.
    /// </summary>
    protected virtual SystemItemBase FindDefinition(IMediaInfo soundSource)
    {
        return SystemDefinitionService.Current.FindDocument(soundSource, true);
    }
}

/*
 * Builds editable sound sources. The constructor stores nine injected services, and Build hands
 * them to a new PersistentPluginSession together with the per-call view, definition, metrics,
 * settings buffers, network and value holder. Parent starts as the builder itself, so a session
 * receives this builder unless Parent is reassigned.
 */
namespace Licensing
{
	internal class ElementBuilder : IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock>
	{
		private readonly IItemResolver2 resolver;
		private readonly ITransactionFactory transactionFactory;
		private readonly s4gi.OpenFileFactoryBase helper;
		private readonly FileDialogFactory fileDialogFactory;
		private readonly DialogService dialogService;

		private readonly IPlaybackHandleFactory playbackHandleFactory;
		private readonly IBatchWriter batchWriter;
		private readonly ISnapshotFactory snapshotFactory;
		private readonly IProjectSettings projectSettings;

		/// <summary>
		/// Backs Parent, and Build reads it on every call, so a later reassignment affects only
		/// sessions built after it.
		/// </summary>
		private IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock> parent;
		public ElementBuilder(IItemResolver2 itemResolver, ITransactionFactory transactions, s4gi.OpenFileFactoryBase helperService, FileDialogFactory fileDialogs, DialogService dialogs, IPlaybackHandleFactory handleFactory, IBatchWriter writer, ISnapshotFactory snapshots, IProjectSettings settings)
		{
			dialogService = dialogs;
			playbackHandleFactory = handleFactory;
			batchWriter = writer;
			snapshotFactory = snapshots;
			projectSettings = settings;
			fileDialogFactory = fileDialogs;
			resolver = itemResolver;
			transactionFactory = transactions;
			helper = helperService;
			// This self-reference keeps Parent from starting as null.
			Parent = this;
		}

		public IBuilder<IEditableSoundSource, SystemView, s4sogll.LinearrayBlock> Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		public IEditableSoundSource Build(SystemView view, s4sogll.LinearrayBlock definition, IMetrics metrics, s4sin.SignalBuffer primarySettings, s4sin.SignalBuffer secondarySettings, GlobalNetwork network, IValueHolder3 valueHolder)
		{
			// Each call makes a new session. Across sessions, only the injected services are
			// shared.
			return new PersistentPluginSession(view, definition, metrics, primarySettings, secondarySettings, network, valueHolder, resolver, transactionFactory, Parent, helper, fileDialogFactory, dialogService, playbackHandleFactory, batchWriter, snapshotFactory, projectSettings);
		}
	}
}

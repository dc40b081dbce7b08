/*
 * Relays the wrapped IHeightLimitEditor's SpawnInternalHeightLimitEditor event to handlers
 * attached on this by-reference proxy, which has no other members. The constructor subscribes
 * OnSpawnInternalHeightLimitEditor to the wrapped instance. That method invokes the proxy's own
 * delegate list, which the add and remove accessors change with compare-and-swap retries instead
 * of a lock.
 */
using System;
using BRASATRA.SoundSources.DllInterfaceTypes;
namespace RemotingProxies;

public class HeightLimitEditorProxy : System.MarshalByRefObject,
    IHeightLimitEditor
{
    private IHeightLimitEditor heightLimitEditor;

    private SpawnInternalHeightLimitEditorEvent spawnInternalHeightLimitEditor;

    public HeightLimitEditorProxy(IHeightLimitEditor reference)
    {
        this.heightLimitEditor = reference;

        // A null reference makes this subscription throw, so the proxy cannot exist without a
        // wrapped editor.
        this.heightLimitEditor.SpawnInternalHeightLimitEditor +=
            new SpawnInternalHeightLimitEditorEvent(this.OnSpawnInternalHeightLimitEditor);
    }

    public event SpawnInternalHeightLimitEditorEvent
        SpawnInternalHeightLimitEditor
    {
        add
        {
            SpawnInternalHeightLimitEditorEvent current =
                this.spawnInternalHeightLimitEditor;

            SpawnInternalHeightLimitEditorEvent previous;

            do
            {
                previous = current;

                SpawnInternalHeightLimitEditorEvent combined =
                    (SpawnInternalHeightLimitEditorEvent)
                    System.Delegate.Combine(previous, value);

                // When another thread has changed the field since it was read, CompareExchange
                // returns that newer value and the loop combines again on top of it.
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.spawnInternalHeightLimitEditor,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            SpawnInternalHeightLimitEditorEvent current =
                this.spawnInternalHeightLimitEditor;

            SpawnInternalHeightLimitEditorEvent previous;

            do
            {
                previous = current;

                SpawnInternalHeightLimitEditorEvent reduced =
                    (SpawnInternalHeightLimitEditorEvent)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref this.spawnInternalHeightLimitEditor,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }

    private void OnSpawnInternalHeightLimitEditor()
    {
        // Copying to a local avoids calling a delegate that a concurrent remove has just set to
        // null.
        SpawnInternalHeightLimitEditorEvent handler = this.spawnInternalHeightLimitEditor;

        if (handler != null)
            handler();
    }
}

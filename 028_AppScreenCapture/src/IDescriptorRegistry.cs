/*
 * Contract for registering selection bounds under a string key and looking up by key.
 */
namespace App.ScreenCapture;

public interface IDescriptorRegistry {

    void Register(string key, SelectionBounds bounds);

    s4co.DescriptorList<SelectionBounds> Lookup(string key);
}

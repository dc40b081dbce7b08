/*
 * Read-only email, phone and fax strings for a contact.
 */
namespace Documents
{
    public interface IContact
    {
        string Email { get; }
        string Phone { get; }
        string Fax { get; }
    }
}

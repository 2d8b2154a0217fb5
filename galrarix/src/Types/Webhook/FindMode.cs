/*
 * Webhook lookup modes, numbered implicitly from zero, so Id is the default value.
 */
namespace galrarix.Types.Webhook;

public enum FindMode
{
    Id,
    Url,
    UrlPart,
    Header,
    Category
}

/*
 * Task polling triggers; None is listed last, so its value is 4, not 0.
 */
namespace galrarix.Server.TaskPolling
{
	public enum Category
	{
		TaskMessageQueue,
		ServiceTimer,
		FileSystemChange,
		Other,
		None
	}
}

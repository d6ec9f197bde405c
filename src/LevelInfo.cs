/*
 * Requires implementers to supply a string form through GetAsString.
 */
using MiniJSON;

public interface LevelInfo {
	string GetAsString();
}

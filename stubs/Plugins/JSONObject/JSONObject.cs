// Stands in for the JSONObject plug-in (global namespace). The game only creates empty ones, keeps
// them in fields and compares them with null, so the value holds nothing more.
public class JSONObject
{
}

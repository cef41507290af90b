/*
 * Names two JSON kinds as enum values: ProjectInfo 0, BuildParams 1.
 */
namespace DraviRa
{
public enum TypeJson{
	ProjectInfo,
	BuildParams
};
}

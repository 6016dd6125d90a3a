/*
 * Holds the single in-memory club collection and the subset currently in the bag, with clubs
 * matched by name. The instance is created lazily on first access. Unless ApplicationDataManager's
 * UseAPIForTest is set, it is seeded with fourteen default clubs, all placed in the bag. Bag
 * membership is mirrored on each Club through SetClubEquipped, and the add, remove, edit and
 * delete methods update that flag together with the two lists. Callers get read-only views of both
 * lists.
 */
using System.Linq;
using System.Collections.Generic;

public class ClubManager{
	private static ClubManager _instance;
    private List<Club> allClubs;
    private List<Club> clubBag;
    /// <summary>
    /// Exposed through maxInBag; none of the methods here check against it.
    /// </summary>
    private int _maxInBag = 14;

	private ClubManager(){
        allClubs = new List<Club>();
        clubBag = new List<Club>();
		if( !ApplicationDataManager.instance.UseAPIForTest){
			SpawnDefaultClubs();
		} else {
		}
    }
    public static ClubManager instance {
		get{
			if( _instance == null){
				_instance = new ClubManager();
			}
			return _instance;
		}
	}
    public int clubsInBag {
        get {
            return clubBag.Count;
        }
    }
    public int maxInBag {
        get {
            return _maxInBag;
        }
    }
    private void PopulateDefaultClubs() {
        AddClubToCollection(new Club("DRIVER", "Driver", "1"));
        AddClubToCollection(new Club("3 WOOD", "Wood", "03"));
        AddClubToCollection(new Club("5 WOOD", "Wood", "05"));
        AddClubToCollection(new Club("HYBRID", "Hybrid", ""));
        AddClubToCollection(new Club("4 IRON", "Iron", "04"));
        AddClubToCollection(new Club("5 IRON", "Iron", "05"));
        AddClubToCollection(new Club("6 IRON", "Iron", "06"));
        AddClubToCollection(new Club("7 IRON", "Iron", "07"));
        AddClubToCollection(new Club("8 IRON", "Iron", "08"));
        AddClubToCollection(new Club("9 IRON", "Iron", "09"));
        AddClubToCollection(new Club("PITCHING WEDGE", "Wedge", "PW"));
        AddClubToCollection(new Club("SAND WEDGE", "Sand Wedge", "SW"));
        AddClubToCollection(new Club("LOB WEDGE", "Wedge", "LW"));
        AddClubToCollection(new Club("PUTTER", "Putter", "P"));

        // Expects the fourteen clubs above to have been added to an empty collection, since
        // allClubs[i] is read for indexes 0 to 13.
        int max = 14;
        for( int i = 0; i < max; i++){
            AddToBag(allClubs[i]);
        }
    }

    /// <summary>
    /// Clears bag membership first so the equipped flag and the bag agree, then drops collection
    /// entries with the same name.
    /// </summary>
    public void DeleteClub(Club club) {
        if ( club.isEquipped)
            RemoveFromBag(club);

        for (int i = 0; i < allClubs.Count; i++) {
            if (club.clubName == allClubs[i].clubName) {
                allClubs.RemoveAt(i);
            }
        }
		club = null;
    }
    public void EditClub(Club oldClub, Club newClub){
        // Carries the equipped flag over so the replacement takes the old club's place in the bag.
        // Matching uses the old name, so a renamed club still replaces its entry.
        newClub.SetClubEquipped(oldClub.isEquipped);
        for ( int i = 0; i < allClubs.Count; i++){
            if ( oldClub.clubName == allClubs[i].clubName){
                allClubs[i] = newClub;
                break;
            }
        }
        if ( oldClub.isEquipped){
            for (int i = 0; i < clubBag.Count; i++) {
                if (oldClub.clubName == clubBag[i].clubName) {
                    clubBag[i] = newClub;
                    break;
                }
            }
        }
		oldClub = null;
    }
    /// <summary>
    /// True means the name is free: no club in the collection already uses it.
    /// </summary>
    public bool IsClubValid(string clubName){
        foreach (Club club in allClubs) {
            if (club.clubName == clubName) {
                return false;
            }
        }
        return true;
    }
    private void SpawnDefaultClubs(){
        if (!ApplicationDataManager.instance.UseAPIForTest) {
            PopulateDefaultClubs();
        } else {
            
        }
    }
    /// <summary>
    /// Read-only wrappers over the live lists. Callers cannot add or remove entries but do see
    /// later changes, and the Club objects themselves can still be modified.
    /// </summary>
    public IList<Club> GetEquippedClubs() {
        return (clubBag.AsReadOnly());
    }
    public IList<Club> GetAllClubs() {
        return (allClubs.AsReadOnly());
    }
    public Club GetClub( string clubName){
        foreach (Club club in allClubs) {
            if (club.clubName == clubName) {
                return club;
            }
        }
        return null;
    }
    public void RemoveFromBag( Club club){
        RemoveFromBag(club.clubName);
    }
    /// <summary>
    /// Removes every copy of the name. Each pass removes the first match and restarts, ending when
    /// a pass finds none or the bag is empty. For example, removing A from [A, B, A] leaves [B, A]
    /// after pass one and [B] after pass two; pass three finds nothing.
    /// </summary>
    public void RemoveFromBag( string clubName){
        if (clubBag.Count == 0)
            return;
        bool isTheClub = true;

        while ( isTheClub){
            if( clubBag.Count == 0){
                isTheClub = false;
            } else {
                for (int i = 0; i < clubBag.Count; i++) {
                    if (clubBag[i].clubName == clubName) {
                        clubBag[i].SetClubEquipped(false);
                        clubBag.RemoveAt(i);
                        break;
                    } else if (i+1 >= clubBag.Count) {
                        isTheClub = false;
                    }    
                }
            }
        }
        
        // Also clears the flag on matching collection entries, even when the bag held no match.
        foreach (Club c in allClubs) {
            if (c.clubName == clubName) {
                c.SetClubEquipped(false);
            }
        }

    }
    public void AddToBag(Club club){
		AddToBag( club.clubName);
	}
    /// <summary>
    /// Marks and appends every collection entry with the name. There is no membership check, so
    /// adding one name twice puts it in the bag twice; an unknown name does nothing.
    /// </summary>
    public void AddToBag( string clubName){
        foreach (Club c in allClubs) {
            if (c.clubName == clubName) {
                c.SetClubEquipped(true);
                clubBag.Add(c);
            }
        }
    }
	/// <summary>
	/// Returns false and leaves the collection unchanged when the name is already taken.
	/// </summary>
	public bool AddClubToCollection( Club club){
        foreach( Club c in allClubs){
            if(c.clubName == club.clubName) {
                return false;
            }
		}
        allClubs.Add(club);
        return true;
    }

}

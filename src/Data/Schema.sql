-- The game's local database (SQLite), created by DatabaseManager when its file is new.
-- Table and column names follow the [DataTable]/[DataColumn] names of src/Data.
-- Times are local, stored as 'yyyy-MM-dd HH:mm:ss.fff' text; NULL for an unset time.
-- A REAL column is NULL for a NaN value (SQLite stores no NaN).

CREATE TABLE IF NOT EXISTS "User" (
    "id"           INTEGER PRIMARY KEY,   -- the online service's customer id
    "userName"     TEXT,
    "firstName"    TEXT,
    "lastName"     TEXT,
    "email"        TEXT,
    "dexterity"    TEXT,                  -- 'L' or 'R'
    "dateOfBirth"  TEXT,
    "phone"        TEXT,
    "country"      TEXT,
    "gender"       TEXT,
    "status"       INTEGER NOT NULL DEFAULT 0,
    "isOnServer"   INTEGER NOT NULL DEFAULT 0,
    "isDirty"      INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "Activity" (
    "id"               INTEGER PRIMARY KEY,
    "parentActivityId" INTEGER REFERENCES "Activity"("id"),   -- NULL for a main activity
    "customerId"       TEXT,
    "esn"              TEXT,
    "typeId"           INTEGER NOT NULL DEFAULT 0,   -- 101 practice, 102 challenge, 103 game improvement
    "subTypeId"        INTEGER NOT NULL DEFAULT 0,
    "distanceToTarget" REAL DEFAULT 0,
    "startTime"        TEXT,
    "endTime"          TEXT,
    "isDeleted"        INTEGER NOT NULL DEFAULT 0,
    "isOnServer"       INTEGER NOT NULL DEFAULT 0,
    "isDirty"          INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "Shot" (
    "id"                   INTEGER PRIMARY KEY,
    "activityId"           INTEGER REFERENCES "Activity"("id"),
    "clubName"             TEXT,
    "timeOfHit"            TEXT,
    "score"                REAL DEFAULT 0,
    "xOffset"              REAL DEFAULT 0,
    "yOffset"              REAL DEFAULT 0,
    "challengeScoreDetail" INTEGER NOT NULL DEFAULT 0,
    "isDeleted"            INTEGER NOT NULL DEFAULT 0,
    "isLefty"              INTEGER NOT NULL DEFAULT 0,
    "ballSpeed"            REAL DEFAULT 0,
    "clubSpeed"            REAL DEFAULT 0,
    "launchAngle"          REAL DEFAULT 0,
    "horizontalAngle"      REAL DEFAULT 0,
    "sideAngle"            REAL DEFAULT 0,
    "backSpin"             REAL DEFAULT 0,
    "sideSpin"             REAL DEFAULT 0,
    "totalSpin"            REAL DEFAULT 0,
    "spinAxis"             REAL DEFAULT 0,
    "carry"                REAL DEFAULT 0,
    "roll"                 REAL DEFAULT 0,
    "offline"              REAL DEFAULT 0,
    "maxHeight"            REAL DEFAULT 0,
    "descentAngle"         REAL DEFAULT 0,
    "travelTime"           REAL DEFAULT 0,
    "smashFactor"          REAL DEFAULT 0,
    "isOnServer"           INTEGER NOT NULL DEFAULT 0,
    "isDirty"              INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "ChallengeScore" (
    "id"          INTEGER PRIMARY KEY,
    "activityId"  INTEGER REFERENCES "Activity"("id"),
    "customerId"  TEXT,
    "score"       REAL DEFAULT 0,
    "units"       TEXT,
    "notes"       TEXT,
    "isOnServer"  INTEGER NOT NULL DEFAULT 0,
    "isDirty"     INTEGER NOT NULL DEFAULT 0
);

CREATE INDEX IF NOT EXISTS "IX_Activity_customerId" ON "Activity"("customerId", "typeId");
CREATE INDEX IF NOT EXISTS "IX_Activity_parentActivityId" ON "Activity"("parentActivityId");
CREATE INDEX IF NOT EXISTS "IX_Shot_activityId" ON "Shot"("activityId");
CREATE INDEX IF NOT EXISTS "IX_ChallengeScore_activityId" ON "ChallengeScore"("activityId");

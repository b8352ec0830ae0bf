CREATE TABLE IF NOT EXISTS Notifications (ApplicationId TEXT, CreatedDate TEXT);
CREATE TABLE IF NOT EXISTS Articles (ApplicationId TEXT, Url TEXT, PageViews INTEGER);
CREATE TABLE IF NOT EXISTS NewsTrackings (ApplicationId TEXT, Date TEXT, Url TEXT, PageViews INTEGER);

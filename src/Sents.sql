CREATE TABLE Sents (UserName TEXT, MobileNumber TEXT, TextSMS LONGTEXT, TimeErsal TEXT, SenderNumber TEXT, EnglishFarsi TEXT, YekiChandTa TEXT, SendingStatus TEXT, SendingReport TEXT);

/*
 * Maps a fixed set of WTXml tag names to integer ids and back through one shared object, reached
 * via Instance, that overrides the WTTagNamespace lookup members. The type initializer creates
 * Instance. Its private constructor fills the static name array and then builds the name-to-index
 * dictionary from that array, so both lookups are ready before any caller can reach them.
 * GetNameByID reads the array after a range check and returns an empty string for a bad id.
 * GetIDByName reads the dictionary and lets a failed lookup throw, so the two directions handle
 * bad input differently.
 */
namespace Ralvatix.WT.Tools {
	/// <summary>
	/// Default namespace of WTXml.
	/// </summary>
	public class DefaultNamespace : WTTagNamespace
	{
		/// <summary>
		/// Names run from index 0 to 700, so the array holds 701 entries and this value is also the
		/// index of the "_TotalElements" sentinel. Ids at or above it are rejected by GetNameByID,
		/// so raising the count means moving the sentinel and changing this constant together.
		/// </summary>
		private const int _TotalElements = 700;

		/// <summary>
		/// The array is static yet assigned in the private constructor, so it is filled only when
		/// the single Instance is built; other static members of this class do not fill it.
		/// </summary>
		private static string[] _sNames = null;
		/// <summary>
		/// Maps each name to its array index. Dictionary.Add throws on a duplicate key, so every
		/// name in the table must be unique or the type initializer fails.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, int> _sKeys =
			new System.Collections.Generic.Dictionary<string, int>();

		// singleton implementation
		/// <summary>
		/// Exemplar of <see cref="DefaultNamespace"/>.
		/// </summary>
		public static readonly DefaultNamespace Instance = new DefaultNamespace();

		/// <summary>
		/// Private so that Instance stays the only object. Running the constructor a second time
		/// would call Add on names already in _sKeys and throw.
		/// </summary>
		private DefaultNamespace() {

			 // The position of each string is its message id, and ids travel between processes, so
			 // a new name goes just before "_TotalElements" and existing entries are never
			 // reordered or removed. Inserting in the middle shifts every later id, for example an
			 // entry placed before "MultiTag" turns "MultiTag" from 1 into 2.
			 _sNames = new string[]
			{
                "_ZeroBeginElement",		// 0
                "MultiTag",					// 1
                "MultiAlgorithm",			// 2
                "OneTag",					// 3
                "NoTag",					// 4
                "RootEntry",				// 5
                "Version",					// 6
                "Query",					// 7
                "Component",				// 8
                "Components",				// 9
                "Links",					// 10
                "Link",						// 11
                "vID",						// 12
                "nID",						// 13
                "sName",					// 14
                "sAlgoName",				// 15
                "vType",					// 16
                "vParent",					// 17
                "vEditSession",				// 18
                "nDataType",				// 19
                "vDataTypeID",				// 20
                "Inputs",					// 21
                "Input",					// 22
                "Outputs",					// 23
                "Output",					// 24
                "Registers",				// 25
                "Register",					// 26
                
                "AlgorithmTypes",			// 27
                "AlgorithmType",			// 28
                "Algorithms",				// 29
                "Algorithm",				// 30
                
                "User",						// 31
                "nEdit",					// 32
                "Create",					// 33
                "Delete",					// 34
                "Update",					// 35
                "Rename",					// 36
                "All",						// 37
                "nType",					// 38
                "sIcon",					// 39
                "Attribute",				// 40
                "A",						// 41
                "B",						// 42
                "C",						// 43
                "MIN",						// 44
                "MAX",						// 45
                "Iteration",				// 46
                "sOldName",					// 47
                "Point",					// 48
                "Value",					// 49
                "vInput",					// 50
                "vOutput",					// 51
                "Group",					// 52
                "RegExp",					// 53
                
                "vOutComponentID",            // 54
                "vInComponentID",			// 55
                
                "sInputName",				// 56
                "sOutputName",				// 57
                
                "sOutComponentName",		// 58
                "sInComponentName",			// 59
                
                "None",						// 60
                "Simple",					// 61
                "HelpString",				// 62
                
                "Yes",						// 63
                "No",						// 64
                
                
                "Mode",						// 65
                "Result",					// 66
                "Execute",					// 67
                "Help",						// 68
                "Info",						// 69
                "Command",					// 70
                "SComponentTypeInfo",		// 71
                "bIsComponentPacked",		// 72
                "sClassifer",				// 73
                "sDllName",					// 74
                "vClassName",				// 75
                "SAttributeInfo",			// 76
                "nSize",					// 77
                "nOffset",					// 78
                "bIsDefault",				// 79
                "ShowType",					// 80
                "ShowAll",					// 81
                "STypeInfo",				// 82
                "nLastAccess",				// 83
                "vComponentID",				// 84
                "vRegister",				// 85
                "ftTime",					// 86
                "ftCTDTime",				// 87
                "nCommand",					// 88
                "nQuality",					// 89
                "n1",						// 90
                "n2",						// 91
                "n3",						// 92
                "n4",						// 93
                "nCount",					// 94
                "nRepeat",					// 95
                "bIsRepeat",				// 96
                "UserSetting",				// 97
                "Types",					// 98
                "vAlgoName",				// 99
                "Data",						// 100
                "Attributes",				// 101
                "Tag",						// 102
                "Period",					// 103
                
                "Module",					// 104
                "nQuery",					// 105
                
                "ProjectServer",			// 106
                "ComponentCallback",		// 107
                
                "AddComponent",				// 108
                "DeleteComponent",			// 109
                "Edit",						// 110
                "EditQuery",				// 111
                
                "Apply",					// 112
                
                "ProjectTree",				// 113
                "Start",					// 114
                "Stop",						// 115
                "Exit",						// 116
                "Load",						// 117
                "bRemoveChild",				// 118
                "nOptions",					// 119
                
                "ModulesManager",			// 120
                "ProjectServerManager",		// 121
                "ComponentManager",			// 122
                "EditorManager",			// 123
                "EventLogger",				// 124
                "SystemEventLogger",		// 125
                "ScheduleManager",			// 126
                "DataTypeManager",			// 127
                "Common",					// 128
                "Project",					// 129
                "EnumModules",				// 130
                "sAassemblyName",			// 131
                "sTypeName",				// 132
                "EnumProjects",				// 133
                "GetProjectInfo",			// 134
                "AddProject",				// 135
                "DeleteProject",			// 136
                "UpdateProjectInfo",		// 137
                "sDescription",				// 138
                "HTTP",						// 139
                "IPC",						// 140
                "TCPIP",					// 141
                "PID",						// 142
                "FindComponentEditors",		// 143
                "Editor",					// 144
                "sPlatform",				// 145
                "SystemName",				// 146
                "IPaddress",				// 147
                "Port",						// 148
                "ReconnectingPeriod",		// 149
                "AttemptServer",			// 150
                "AttemptNet",				// 151
                "TryPeriod",				// 152
                "SystemNameCheck",			// 153
                "Server",					// 154
                "Network",					// 155
                "CheckServers",				// 156
                "EnumVars",					// 157
                "RecID",					// 158
                "Position",					// 159
                "LongPosition",				// 160
                "Uso",						// 161
                "Chanall",					// 162
                "LongName",					// 163
                "Name1Name2",				// 164
                "Variables",				// 165
                "AddDataType",				// 166
                "GetDataType",				// 167
                "IsTypeExsist",				// 168
                "EnumRegistredTypes",		// 169
                "RemoveDataType",			// 170
                "bSearchLike",				// 171
                "Schedule",					// 172
                "ScheduleAdd",				// 173
                "Commit",					// 174
                "CheckOut",					// 175
                "ScheduleGetAll",			// 176
                "ScheduleRemove",			// 177
                "ScheduleStart",			// 178
                "ScheduleStop",				// 179
                "ScheduleDeleteFromScheduler",// 180
                "ScheduleGetState",			// 181
                "ScheduleName",				// 182
                "ScheduleID",				// 183
                "ScheduleStarted",			// 184
                "ScheduleAuto",				// 185
                "ScheduleEnable",			// 186
                "ScheduleInfo",				// 187
                "ScheduleInfoType",			// 188
                "ScheduleStartTime",		// 189
                "ScheduleInfoRepeat",		// 190
                "EventRegister",			// 191
                "EventGetById",				// 192
                "EventGetByRange",			// 193
                "EventCount",				// 194
                "EventFirst",				// 195
                "EventLast",				// 196
                "EventGetMax",				// 197
                "EventSetMax",				// 198
                "EventInfo",				// 199
                "EventSerious",				// 200
                "Connect",					// 201
                "Login",					// 202
                "Password",					// 203
                "LoginType",				// 204
                "Client",					// 205
                "DBProvider",				// 206
                "ConnectionString",			// 207
                "PPDProjectLoaded",			// 208
                "PPDProjectStarted",		// 209
                "PPDProjectStopped",		// 210
                "PPDUnload",				// 211
                "GetComponentInfo",			// 212
                "sProjectName",				// 213
                "sComponentName",			// 214
                "URL",						// 215
                "SendTime",					// 216
                "nAttempt",					// 217
                "TestTime",					// 218
                "RetryTime",				// 219
                "CashTime",					// 220
                "isCachExchange",			// 221
                "FilePath",					// 222
                "Error",					// 223
                "AddFunction",				// 224
                "SetFunction",				// 225
                "GetFunctions",				// 226
                "GetFunctionByID",			// 227
                "System",					// 228
                "Function",					// 229
                "sPCName",					// 230
                "UserDeny",					// 231
                "SysDeny",					// 232
                "TCPServer",				// 233
                "HTTPServer",				// 234
                "NetworkManager",			// 235
                "ScheduleGetShortInfo",		// 236
                "ScheduleStatus",			// 237
                "ScheduleAutoStart",		// 238
                "ScheduleAutoStop",			// 239
                "ScheduleRepeat",			// 240
                "ScheduleStopTime",			// 241
                "ComplexPointProcessing",   // 242
                "Generation",				// 243
                "Aperture",					// 244
                "StoppageValue",			// 245
                "FreeGoValue",				// 246
                "ftProcessing",				// 247
                "ftTimeWait",				// 248
                "bUseAlign",				// 249
                "ftAlign",					// 250
                "bStoppage",				// 251
                "bEmptyPoint",				// 252
                "bAnyPoint",				// 253
                
                "bUseAperture",				// 254
                "StoppageMode",				// 255
                "eStoppageValue",			// 256
                "eLastKnownValue",			// 257
                
                "mode",						// 258
                "type",						// 259
                
                "On",						// 260
                "Off",						// 261
                
                "Action",					// 262
                "suffix",					// 263
                "prefix",					// 264
                "str",						// 265
                "str2",						// 266
                "offset",					// 267
                "stage",					// 268
                "insert",					// 269
                "overwrite",				// 270
                "First",					// 271
                "Last",						// 272
                "Remove",					// 273
                "Default",					// 274
                "bag",						// 275
                "SendIntermidate",			// 276
                
                "UseValueCorrection",		// 277
                "Multyply",					// 278
                "Add",						// 279
                "LogCommand",				// 280
                "Gravity",					// 281
                "TraceType",				// 282
                "EnumUserRoles",			// 283
                
                // Keeper params
                "KeeperWorkMode",            // 284
                "KeeperRetryConnectionInterval", // 285
                "KeeperRetryOperationExecutingInterval", // 286
                "KeeperInputsInquiryInterval", // 287
                "KeeperOverflowBorder",      // 288
                "KeeperKeepingDepth",        // 289
                "KeeperKeepingDepthODB",     // 290
                "sCode",                  // 291
                "KeeperTagAttributeIsSave",  // 292
                "KeeperTagAttributeIsTrend", // 293
                
                "ServerList",				// 294
                "UseTimeCorrection",		// 295
                "TimeCorrection",			// 296
                "AmountOfTry",				// 297
                "RetryPeriod",				// 298
                "DecInterval",				// 299
                "Branch",					// 300
                "Browse",					// 301
                "BrowseAll",				// 302
                "Flat",						// 303
                "vUserId",					// 304
                "vRoleId",					// 305
                
                // Security Manager
                "SecurityManager",			// 306
                "AddUser",					// 307
                "SetUser",					// 308
                "GetUser",					// 309
                "RemoveUser",				// 310
                "EnumUsers",				// 311
                "AddRole",					// 312
                "RemoveRole",				// 313
                "SetRole",					// 314
                "GetRole",					// 315
                "EnumRoles",				// 316
                "AssignUserRole",			// 317
                "bEnable",					// 318
                
                "bSystem",					// 319
                "Settings",					// 320
                
                "Response",					// 321
                
                "Table",					// 322
                "Tables",					// 323
                
                "RALVATIX2000AllVariables",		// 324
                
                "TableID",					// 325
                "TableName",				// 326
                
                "allAttributeNames",		// 327
                "attr",						// 328
                
                "Variable",					// 329
                
                "VariableID",				// 330
                "VariableName",				// 331
                
                "VariableUserName",			// 332
                
                "VarAttribute",				// 333
                
                "VarAttributeName",			// 334
                
                "VarAttributeID",			// 335
                
                "VarAttributeValueType",	// 336
                
                "VarAttributeChoosen",		// 337
                
                "VarNameAttributes",		// 338
                
                "VarNameAttribute",			// 339
                
                "VarUNameAttributes",		// 340
                
                "VarUNameAttribute",		// 341
                
                "ID",						// 342
                "ComputerName",				// 343
                "ConnectorName",			// 344
                "isConnectionOK",			// 345
                "isSystemNameOK",			// 346
                "NumbersOfReconnecting",	// 347
                "Name",						// 348
                "UName",					// 349
                "recordID",					// 350
                
                "DefaultAttributes",		// 351
                
                "DefaultAttribute",			// 352
                
                "Code",						// 353
                
                "NPrefix",					// 354
                "NPostfix",					// 355
                "UNPrefix",					// 356
                "UNPostfix",				// 357
                
                "GetRALVATIX2000AllVariablesList",	// 358
                
                "GetRALVATIX2000AllAttributesList",	// 359
                
                "GetRALVATIX2000TableVariablesList",// 360
                
                "TestConnection",			// 361
                "AttrCount",				// 362
                "GetProjectServerInfo",     // 363
                "GetProjectsState",         // 364
                
                "Connector",				// 365
                "Saver",					// 366
                
                "Proc",						// 367
                "MessageCount",				// 368
                
                "CleanEventLog",			// 369
                
                "Message",					// 370
                "Role",						// 371
                
                "OldPassword",				// 372
                
                "Reset",					// 373
                "TakeOffUserRole",			// 374
                
                "GetConfiguratedRoles",		// 375
                
                "AssignActionPermissions",	// 376
                
                "vObjectID",				// 377
                "vActionID",				// 378
                
                "GetRoleActionPermissions",	// 379
                
                "RemoveActionPermissions",	// 380
                "RemoveRoleActionPermissions",// 381
                
                "Disconnect",				// 382
                "EditProject",				// 383
                
                "RegExpRepl",				// 384
                
                "GetServerStatus",			// 385
                "Status",					// 386
                "CurrentTime",				// 387
                "StartTime",				// 388
                "MajorVersion",				// 389
                "MinorVersion",				// 390
                "BuildNumber",				// 391
                "MaxReturnValues",			// 392
                "StatusDescription",		// 393
                "VendorInfo",				// 394
                "GetEventsBySerious",		// 395
                "SortOrder",				// 396
                "IsSave",					// 397
                "InquiryType",				// 398
                "InquiryPeriod",			// 399
                "Delay",					// 400
                "Interval",					// 401
                "EndDate",					// 402
                "ReceivedData",				// 403
                
                "ReadEditedValue",			// 404
                "AddOriginalValueAsAttribute",	// 405
                "ReadAnnotation",			// 406
                "ReadAttributes",			// 407
                
                "SelectOPCTagsCallback_Create",			// 408
                "SelectOPCTagsCallback_Dispose",		// 409
                "ISelectOPCTagsCallback_GetBranches",	// 410
                "ISelectOPCTagsCallback_GetTags",		// 411
                "ISelectOPCTagsCallback_VerifyTags",	// 412
                "Count",					// 413
                "ProgId",					// 414
                
                "AddEditedValueAsAttribute",// 415
                "UserName",					// 416
                
                "KeeperStorageVersionNumber",	// 417
                "KeeperStorageSettings",	// 418
                
                "ScheduleProjectStopAction",// 419
                
                "Session",					// 420
                
                "BeginTime",				// 421
                "EndTime",					// 422
                "IsClosed",					// 423
                "State",					// 424
                
                "EnumProjectsStates",		// 425
                
                "nExpected",				// 426
                "RequestCommand",			// 427
                
                "AddDataTypeOld",			// 428
                
                "UseAsyncMode",				// 429
                "IsAsyncSupported",			// 430
                
                "Trial",					// 431
                "IsTrial",					// 432
                "TrialTotal",				// 433
                
                "HardwareId",				// 434
                "IsHardwareKeyFail",		// 435
                
                "IsProjectsStopped",		// 436
                
                "PPDSetInfoParamCount",		// 437
                "KeyExpirationDate",		// 438
                "TrialLeft",				// 439
                "ExecsTotal",				// 440
                "ExpirationDate",			// 441
                "IsHardwareKey",			// 442
                "IsProtect",				// 443
                "ExecsLeft",				// 444
                
                "ConvertFromLocalToUtc",	// 445
                
                "PointsCount",				// 446
                
                "Init",						// 447
                "Time",						// 448
                "TimeInterval",				// 449
                "AllignTime",				// 450
                "AllignType",				// 451
                
                "IsDedicated",				// 452
                
                "Processing",				// 453
                "Quality",					// 454
                
                "PointMake",				// 455
                
                "ParametrTag",				// 456
                
                "GetTypeInfo",				// 457
                "SetProjectAccessManagerValue",	// 458
                "GetProjectAccessManagerValue",	// 459
                
                "GetProjectAccessManagerState",	// 460
                
                "ScheduleProjectNumber",	// 461
                "ConfiguratorProjectNumber",// 462
                "ConfiguratorUsedProjectNumber",// 463
                
                "SafeStop",					// 464
                
                "Task",						// 465
                
                "Begin",					// 466
                "Wait",						// 467
                "LifeTime",					// 468
                "Retry",					// 469
                "End",						// 470
                "Changed",					// 471
                "IntervalType",				// 472
                "Every",					// 473
                "TimeSwitch",				// 474
                "MonthSwitch",				// 475
                "DayOfWeek",				// 476
                "DaysOfMonth",				// 477
                "Month",					// 478
                "IsUseTimeLabel",			// 479
                
                "ProjectDataState",		    // 480
                "ProjectAccessManager",		// 481
                
                "ProjectName",				// 482
                "IsActive",					// 483
                "NextTime",					// 484
                "LastTime",					// 485
                "ServerStatus",				// 486
                "LastUpdateTime",			// 487
                "ServerState",				// 488
                "GroupCount",				// 489
                "Bandwidth",				// 490
                
                "Copy",						// 491
                "KillProject",				// 492
                "bIsRunFirst",				// 493
                
                "ProjectOwnerManager",		// 494
                "GetProjectOwnersValue",	// 495
                "GetProjectOwnersState",	// 496
                
                "Owner",					// 497
                
                "ExternConfig",				// 498
                "GetUSPD",					// 499
                
                "USPD",						// 500
                
                "ProjectInProgress",		// 501
                "ProjectReady",				// 502
                
                "GetState",					// 503
                "GetLog",					// 504
                
                "GetNamesSettingsIfExists",	// 505
                
                "Verification",				// 506
                                            // 19.05.2008 : 
                                            // В Keeper2006Processor добавлен 
                                            // параметр "Verification" как аттрибут,
                                            // отвечающий за проверку данных, переданных
                                            // Keeper'ом
                
                "KeeperIsProfile",           // 507

                "VarEnumType",               // 508

                "QueuePoint",                // 509
                                             // 22.07.2008 QueuePoint

                "SaveDataTypeManager",       //510
                "ComponentConvrertors",      //511
                "GuidComponent",             //512
                "NewGuidComponent",          //513
                "OldGuidComponent",          //514

                "GetTypeHdaTag",             //515  Gx Internal State
                "ClearName",                 //516  return string


                "NumPage",                  //517
                "SettingFilterEventLog",    //518
                "Mask",                     //519
                "SettingSort",              //520
                "NameColumnSort",           //521
                "SortDirection",            //522

                "GetEventsByCurrentEvent",	// 523

                "MainNetwork",              // 524
                "ErrorConnection",          // 525
                "CurrentConnection",        // 526

                "UseReserveNetwork",        // 527
                "CurrentServer",            // 528
                "MainServer",               // 529
                "UseReserveServer",         // 530

                "UnloadAfterReceiveData",   // 531
                "UnloadAfterReceiveDataAttribute",   // 532

                "GetCanWorkWithTags",       // 533    add METOD: bool CanWorkWithTags()
                "CanWorkWithTags",          // 534    -//-//-//-//-//-//-//-//-//-//-//- 
                "IdGroupTagWt",             // 535    id group in wt
                "IdDataTypeInDb",           // 536    datatype in DB
                "IsTrend",                  // 537    bool

                "ISelectOPCTagsCallback_UpdateTagType", // 538    wm bool GetTypeHdaTag
                "SurveySettings",                       // 539    Settings survey module
                "SurveyDefaultOpc",                     // 540    branch in Opc
                "SurveyDefaultHdaOpc",                  // 541    branch in OpcHda
                "SurveyDefaultConnectionString",        // 542    string connection string to DB
                "KeeperIntervalCheckAccessToDb",        // 543    interval check access to DB
                "KeeperMaxSizeFileStorage",             // 544    max size odb file in Mb
                "SurveyDefaultSecondsWaitOpcServer",    // 545    seconds for wait respond from OPC Server

                "PPDGetInfo",                           // 546
                "TagName",                              // 547
                "DBTagName",                            // 548
                "OpcName",                              // 549
                "OpcType",                              // 550
                "TimeStampLastPoint",                   // 551
                "SourceType",                           // 552

                "WebServiceAdressPort",                 // 553         
                "WebServiceName",                       // 554         
                "WebServiceDescription",                // 555
                "WebServiceEntry",                      // 556
                "StorageType",                          // 557
                "GuidKeeper",                           // 558
                "NameKeeper",                           // 559
                "StorageTypeDescription",               // 560

                "SurveyAddressPort",                    // 561
                "WebServiceLastSynchronizeTime",        // 562
                "SurveySettingsSave",                   // 563
                "WebServiceSynchronise",                // 564
                "WebServiceResultSynch",                // 565

                "SurveyUpdateMapTags",                  // 566
                "SurveyModuleLicenseEnabled",           // 567
				"ReInitTagPeriod",						// 568
				"GetDirectoryPathConfigurationWT",		// 569
				"GetProjectState",						// 570
				"SQLKeeperList",						// 571
				"IsTrendList",							// 572
				"SQLKeeper",							// 573
                
                "KeeperTagAttributeIsDefault",			// 574
                "AlignmnetTimestamp",                   // 575
                "IsContainsLink",						// 576
                "VerificationType",						// 577
                "DeleteInputs",							// 578
                "PPDVerificateTags",				    // 579
                
                "ProcessName",                          // 580     
                "IsWrite",                              // 581

                "QueryDataByPPD",					    // 582     // PPD Query

                "ItemData",                             // 583
                "IdQuery",								// 584
                "IdQueryProject",						// 585
                "WTWebTagAttributeValue",				// 586
                "WTWebValue",							// 587
                "QueryType",							// 588
                "IncludeBounds",						// 589
                "StartForQuery",						// 590
                "PPDGetNodeInfo",						// 591

                "PPDProjectAlgorithmsStarted",			// 592

                "IdServerWT",                           // 593
                "TagId",                                // 594
                "SetNewGuid",                           // 595
                "IsRefresh",                            // 596
                "WTWebTagValue",                        // 597

                "AnswerQueryDataByPPD",					// 598     // PPD Reply

                "FlagIsReadOnly",						// 599
                "WTWebTagAttributeValueWrite",          // 600
                "ErrorCode",                            // 601

                "OverallProjectState",					// 602
                "StateOfProject",						// 603

                "CountQueries",							// 604

                // для отладки
                "ProjectStartType",                     // 605      Тип запуска прокта
                "IntegralState",                        // 606      Соостояние на интервасле

                "StopGettingTagMap",                    // 607      Флаг остановки получения словаря тэгов
                "StopExecuteQueries",                   // 608      Флаг остановки выполнения запросов

                // для отладки
                "PPDProjectEdited",                     // 609      Событие об изменении проекта извне
                "PPDProjectGetTagMap",                  // 610      для отладки Интегратора
                "PPDProjectGetTagMapEnd",               // 611      для отладки Интегратора

                "InComeQueryFromSurvey",                // 612      Входящие запросы от Модуля Опроса
                "OutComeQueryFromSurvey",               // 613      Исходящие запросы к Модулю Опроса

                "LightStop",							// 614      Облегченный остов проекта

                
                "ProjectIsLoaded",                      // 615      
                "StopTimerUnloadProject",               // 616      Остановка таймера выгрузки проекта (в Альфе не было)

                // режим редактирования проекта
                "ProjectBeginGoToEdit",                 // 617      Проект переходит в режим редактирования
                "ProjectEndGoToEdit",                   // 618      проект выходит из режима редактирования

                "TagEditor",                            // 619      Идентификатор редактора тэгов

                "Idp",                                  // 620      Идентификатор необходимости получения IDP
                "IdpHda",                               // 621      Идентификатор необходимости получения IDP Hda
                "DependenceVal",                        // 622      Строка, обозначающая зависимость
				"VerificationTag",						// 623		Набор параметров, необходимых для верификации данных
				"MaxPointsInInterval",					// 624		Максимальное кол-во значений в интервале
				"DeleteProjectFromTagMap",				// 625		Удалить проект из таблицы TagMap

				"ItemValueOfDaTag",						// 626		Моя калька со значения OPC-тэга

				"ProcessingIntegralValue",              // 627      Метод обработки интегральных значений
                "BeginInterval",                        // 628      Начало интервала
                "EndInterval",                          // 629      Конец интервала

                "WasPoints",                            // 630      Сбещщения о том, что ны были точки
                "IsDeleteOldRecords",                   // 631      Нужно ли удалять записи с таким же метЪм
                "AmountRecordsInPS",                    // 632      Количество записей в предыдущей сессии

                "TypeProcessingIntegralValue",          // 633      Тип обработки интегральных значений

				"StopOnlyParent",						// 634
				"ProjectCanFullUnload",					// 635

				"StopProjectFromConfigurator",			// 636		Команда об остановки от ESP Configurator

				"LastDateQuery",						// 637
				"StopAllQueriesForProject",				// 638
				"PPDProjectPartialLoaded",				// 639

				"CountResetDate",						// 640      Колличество опрошенных тэгов, у которых выставились даты со сбросом

				"CalcInfoParametrsOfProject",           // 641      Вычисления некоторых величин, предназначенных для контроля утечек памяти

				"IsUseSurveyModule",					// 642		Использовать ли методы Модуля Опроса

				// для лицензий
				"RequestRegInfo",						// 643       return RegInfo
                "RegInfo",                              // 644
                "RegistrationKey",						// 645
                "RegistrationInfo",						// 646

                "HardwareKeyFailTotal",                 // 647       количество возможных попыток доступа к HKF
                "HardwareKeyFailLeft",                  // 648       количество оставшихся попыток доступа к HKF

                "DBName",                               // 649
				"CondFieldName",						// 650
				"CondFieldValue",						// 651
				"TagSettingsData",						// 652
                "InternalType",                         // 653
                "ExternalType",                         // 654
                "TagSettings",                          // 655
                "DependenceType",                       // 656
                
                //расчетные теги
                "RatedTags",                            // 657        // расчетные теги
                "UseRatedTags",                         // 658        // использование расчетных тегов
                "ResultValueRate",                      // 659        // результирующее вычисленное значение
                "RatedSourceTagSumName",                // 660        // имя тега, значение которого будет вычитаться
                "RatedSourceTagSum",                    // 661        // значение тега, значение которого будем вычитать
                "RatedSourceTagPointWT",                // 662
                "ResultQualityRate",                    // 663        // результирующее качество вычисленного значения
                "RatedSourceTagDifName",                // 664        // имя тега из которого будем вычитать
                "RatedSourceTagDif",                     // 665        // значение тега из которого будем вычитать
                "ActionPermission",                     // 666
                "AppName",                              // 667
                "AssemblyName",                         // 668
                "CompStructUnitName",                   // 669
                "ComponentInfo",                        // 670
                "ComponentSourceName",                  // 671
                "ComponentSourceType",                  // 672
                "ComponentType",                        // 673
                "DateTime",                             // 674
                "EventID",                              // 675
                "LongString",                           // 676
                "NAME",                                 // 677
                "POINTS",                               // 678
                "ReadOnly",                             // 679
                "SEventInfo",                           // 680
                "Serious",                              // 681
                "SessionID",                            // 682
                "Text",                                 // 683
                "Type",                                 // 684
                "TypeName",                             // 685
                "m_name",                               // 686
                "DataType",                             // 687
                "FromCommand",                          // 688
                "LastModified",                         // 689
                "StateLast",                            // 690
                "TagSystemId",                          // 691
                "TagValueError",                        // 692
                "TagValueId",                           // 693
                "TimeStamp",                            // 694
                "TransactionGetState",                  // 695
                "TransactionGetTree",                   // 696
                "File",                                 // 697
                "UpdateUser",                           // 698
                "Authorize",                            // 699
                "_TotalElements"		// 700 - Last element
			};

			// Builds the reverse lookup, so GetIDByName("Query") returns 7 and GetNameByID(7)
			// returns "Query".
			for (int i=0; i<_sNames.Length; i++) {
				// This Add depends on _sKeys already existing. Static field initializers run in
				// the order they are written, and _sKeys is declared before Instance, so the
				// dictionary is created before the constructor runs. If Instance were declared
				// above _sKeys, this line would throw a NullReferenceException during type
				// initialization and the class could not be used. The loop runs over every slot,
				// both placeholders included, so the dictionary ends up with 701 keys.
				_sKeys.Add(_sNames[i], i);
			}

		}


		/// <summary>
		/// Gets Name of message by it's ID.
		/// </summary>
		/// <param name="nID">ID of the message</param>
		/// <returns>Name of the message</returns>
		public override string GetNameByID(int nID) {
			// Id 0 ("_ZeroBeginElement") and the sentinel id 700 both count as invalid and give an
			// empty string rather than their placeholder names. Negative ids give an empty string
			// too, so out-of-range ids never throw here.
			if (nID>=_TotalElements || nID<=0)
				return string.Empty;
			// The range check above keeps this index between 1 and 699.
			return _sNames[nID];
		}

		/// <summary>
		/// Name of namespace.
		/// </summary>
		public override string Name {
			// A constant identifier of this namespace, not taken from the type name by reflection,
			// so renaming the class leaves it unchanged.
			get { return "DefaultNamespace";}
		}

		/// <summary>
		/// Gets ID of message by it's Name.
		/// </summary>
		/// <param name="sID">Name of the message.</param>
		/// <returns></returns>
		public override int GetIDByName(string sID) {
			// An unknown name throws KeyNotFoundException and a null name throws
			// ArgumentNullException; nothing here returns a fallback id. The placeholders still
			// resolve, so "_TotalElements" gives 700 and "_ZeroBeginElement" gives 0.
			return _sKeys[sID];
		}

	}
}

-- Tables of the hotel database. Flags are plain TINYINT (not TINYINT(1)), prices DOUBLE, and
-- history rows (movements, activitylogs, reservations) keep no foreign key to users, so that a
-- user with history can be deleted.

CREATE TABLE users (
    id INT AUTO_INCREMENT PRIMARY KEY,
    username VARCHAR(50) NOT NULL,
    name VARCHAR(100) NOT NULL,
    email VARCHAR(100),
    phone VARCHAR(30),
    role VARCHAR(30) NOT NULL,
    password VARCHAR(128) NOT NULL,
    is_active TINYINT NOT NULL DEFAULT 1,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

CREATE TABLE settings (
    id INT AUTO_INCREMENT PRIMARY KEY,
    field_name VARCHAR(50) NOT NULL,
    field_description VARCHAR(200),
    value TEXT,
    default_value TEXT,
    is_active TINYINT NOT NULL DEFAULT 1,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

CREATE TABLE clients (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(150) NOT NULL,
    matricula VARCHAR(30),
    enrollment VARCHAR(80),
    email VARCHAR(100),
    phone VARCHAR(30),
    address VARCHAR(200),
    city VARCHAR(100),
    postal_code VARCHAR(10),
    is_blacklisted TINYINT NOT NULL DEFAULT 0,
    is_active TINYINT NOT NULL DEFAULT 1,
    notes TEXT,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

CREATE TABLE attachments (
    id INT AUTO_INCREMENT PRIMARY KEY,
    client_id INT NOT NULL,
    type VARCHAR(20) NOT NULL,
    filename VARCHAR(200) NOT NULL,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    FOREIGN KEY (client_id) REFERENCES clients (id)
);

CREATE TABLE services (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(100) NOT NULL,
    type VARCHAR(20) NOT NULL,
    notes TEXT,
    cost_imss DOUBLE NOT NULL DEFAULT 0,
    cost_tourist DOUBLE NOT NULL DEFAULT 0,
    cost_courtesy DOUBLE NOT NULL DEFAULT 0,
    is_active TINYINT NOT NULL DEFAULT 1,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

CREATE TABLE rooms (
    id INT AUTO_INCREMENT PRIMARY KEY,
    service_id INT NOT NULL,
    room_number VARCHAR(10) NOT NULL,
    floor VARCHAR(10) NOT NULL,
    capacity INT NOT NULL DEFAULT 1,
    status VARCHAR(20) NOT NULL DEFAULT 'Disponible',
    notes TEXT,
    is_active TINYINT NOT NULL DEFAULT 1,
    FOREIGN KEY (service_id) REFERENCES services (id)
);

CREATE TABLE reservations (
    id INT AUTO_INCREMENT PRIMARY KEY,
    user_id INT,
    client_id INT NOT NULL,
    is_courtesy TINYINT NOT NULL DEFAULT 0,
    is_imss TINYINT NOT NULL DEFAULT 0,
    notes TEXT,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    updated_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
    FOREIGN KEY (client_id) REFERENCES clients (id)
);

CREATE TABLE checkins (
    id INT AUTO_INCREMENT PRIMARY KEY,
    reservation_id INT NOT NULL,
    room_id INT NOT NULL,
    user_id INT,
    starts_at DATETIME NOT NULL,
    ends_at DATETIME NOT NULL,
    cost DOUBLE NOT NULL DEFAULT 0,
    status VARCHAR(20) NOT NULL,
    notes TEXT,
    vp TINYINT NOT NULL DEFAULT 0,
    cant_depositos INT NOT NULL DEFAULT 0,
    persons INT NOT NULL DEFAULT 0,
    kids INT NOT NULL DEFAULT 0,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    FOREIGN KEY (reservation_id) REFERENCES reservations (id),
    FOREIGN KEY (room_id) REFERENCES rooms (id)
);

CREATE TABLE checkin_services (
    id INT AUTO_INCREMENT PRIMARY KEY,
    checkin_id INT NOT NULL,
    service_id INT NOT NULL,
    starts_at DATETIME,
    ends_at DATETIME,
    quantity INT NOT NULL DEFAULT 1,
    cost DOUBLE NOT NULL DEFAULT 0,
    status VARCHAR(20),
    notes TEXT,
    FOREIGN KEY (checkin_id) REFERENCES checkins (id) ON DELETE CASCADE,
    FOREIGN KEY (service_id) REFERENCES services (id)
);

CREATE TABLE movements (
    id INT AUTO_INCREMENT PRIMARY KEY,
    user_id INT,
    checkin_id INT NULL,
    type VARCHAR(50) NOT NULL,
    description TEXT,
    amount DOUBLE NOT NULL DEFAULT 0,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE activitylogs (
    id INT AUTO_INCREMENT PRIMARY KEY,
    user_id INT,
    client_id INT NULL,
    checkin_id INT NULL,
    movement_id INT NULL,
    type VARCHAR(50) NOT NULL,
    description TEXT,
    is_notification TINYINT NOT NULL DEFAULT 0,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
